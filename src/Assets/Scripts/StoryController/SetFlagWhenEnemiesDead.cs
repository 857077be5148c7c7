using UnityEngine;
	
public class SetFlagWhenEnemiesDead : BaseFlagWatcher {
	public EnemyDeath[] enemyCount;
	public bool setFlagTo;

	
	[System.Serializable]
	public class EnemyDeath{
		public int quantity;
		public EnemyTypes type;
	}

	// Use this for initialization
	void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	void Update () {
	
		bool result=true;
		foreach (EnemyDeath ed in enemyCount){
			if (CombatController.combatcontroller.currentEnemiesKilled[(int)ed.type]<ed.quantity){
				result=false;
			}
			if (result==false){
				//We clear the update loop immediately, as no further checks are needed
				return;
			}
		}	
		if (result) {
			flagCache.set=setFlagTo;
			this.gameObject.SetActive(false);
		}
	}
}
