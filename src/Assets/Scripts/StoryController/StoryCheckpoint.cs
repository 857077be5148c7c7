using UnityEngine;

public class StoryCheckpoint : BaseFlagWatcher {

	
	// Use this for initialization
	void Start () {
		base.Start ();	
	}
	
	// Update is called once per frame
	void Update () {
		base.Update ();
		if (spent) {
			if(CombatController.combatcontroller.IsPlayerDead()==false){
				ShipController.control.Save();
				StoryController.controller.Save ();
				this.gameObject.SetActive(false);
			}
		}
	}
}
