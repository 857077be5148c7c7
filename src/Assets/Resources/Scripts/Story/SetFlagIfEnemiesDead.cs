using UnityEngine;

public class SetFlagIfEnemiesDead : BaseFlagWatcher {

	private BaseEnemy enemy;

	// Use this for initialization
	void Start () {
		base.Start();
		enemy = GetComponentInChildren<BaseEnemy>();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (enemy.IsDead() && !spent)
		{
			flagCache.set = triggerState;
			spent = true;
		}
	}
}
