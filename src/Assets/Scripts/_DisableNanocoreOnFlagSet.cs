using UnityEngine;

public class DisableNanocoreOnFlagSet : BaseFlagWatcher {



	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			CombatController.combatcontroller.SetNanoCoreUsage(false);
			gameObject.SetActive(false);
		}
	}
}
