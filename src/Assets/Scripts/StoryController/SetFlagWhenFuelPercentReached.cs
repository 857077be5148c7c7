using UnityEngine;

public class SetFlagWhenFuelPercentReached : MonoBehaviour {
	public float fuelPercent;
	public string flagToSet;
	public bool flagValue;
	//If flag is already set to the flagValue, disable the item.  Else, keep the item active.
	public bool disableIfValueSetAtLevelStart;
	private LevelData curLevel;
	private StoryFlag flg;

	// Use this for initialization
	void Start () {
		flg = StoryController.controller.findFlagByTag (flagToSet);
		if (flg.set == flagValue && disableIfValueSetAtLevelStart) {
			this.gameObject.SetActive(false);
		}
		curLevel=ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
	}
	
	// Update is called once per frame
	void Update () {
		if(fuelPercent>=(((ShipController.control.gameFuel/ShipController.control.ShipFuel()))*100.00f)){
			flg.set=flagValue;
			this.gameObject.SetActive(false);
		}
	}
}
