using UnityEngine;

public class SetFlagOnResourceReached : BaseFlagWatcher {

	public float resourceAmountTrigger;
	public bool waitForAsteroidExplode=true;
	private LevelData ld;

	// Use this for initialization
	void Start () {
		base.Start ();
		//Pull our local 'clone' of the leveldata we will be operating on
		ld=ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
		if (ld==null) {
			this.gameObject.SetActive(false);		
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (ld.resourcesCollected > resourceAmountTrigger) {
			if(waitForAsteroidExplode){
				//We have to wait for the asteroid to explode (assuming it exists on this level)
				if(CombatController.combatcontroller.AsteroidExplodeReady()){
					flagCache.set = triggerState;
					this.gameObject.SetActive(false);	
				}
			}else{
				flagCache.set = triggerState;
				this.gameObject.SetActive(false);
			}
		}
	}
}
