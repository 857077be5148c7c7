/*
 * Sets one story flag to flagValue once a watched flag equals flagToWatchValue and the ship's
 * gameResources are at or below zero, then deactivates itself. With disableIfValueSetAtLevelStart,
 * Start deactivates the object if the target flag already holds flagValue.
 */
using UnityEngine;

public class CargoEmptyWatcherFlagSetter : MonoBehaviour {


	public string flagToSet;
	public string flagToWatch;
	
	public bool flagToWatchValue = false;
	public bool flagValue =false;
	
	public bool disableIfValueSetAtLevelStart = false;
	
	
	private StoryFlag flg;
	private StoryFlag flgToWatch;
	
	private LevelData curLevel;

	// Use this for initialization
	void Start () {
		flg = StoryController.controller.findFlagByTag (flagToSet);
		
		flgToWatch = StoryController.controller.findFlagByTag (flagToWatch);
		
		if (flg.set == flagValue && disableIfValueSetAtLevelStart)
		{
			gameObject.SetActive(false);
		}

		curLevel = ShipController.control.FindLevelDataByTag (LevelController.levelcontroller.levelTag);
		
	}
	
	// Update is called once per frame
	void Update () {

		if (flgToWatch.set == flagToWatchValue)
		{
			if (ShipController.control.gameResources <= 0)
			{
				flg.set = flagValue;
				gameObject.SetActive(false);
			}
		}
		
	}
}
