/*
 * Builds a scrollable list of level rows each time the object is enabled, and destroys the rows
 * when it is disabled. PopulateList reads ShipController's level data and skips levels that are
 * locked or hidden because a linked level is finished. For each remaining level it works out a
 * completion percentage, adds one prefab row under LevelList, highlights the row for the current
 * level and scrolls toward it. Levels holds the rows from the latest populate so
 * DeactivateAllItems can reset them all, and SetLevelString stores the player's choice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayGUIController : MonoBehaviour {
	public GameObject LevelItemPrefab;
	public GameObject LevelList;
	protected List<LevelLineItem> Levels;

	/// <summary>
	/// The first instance to wake becomes the shared reference; later instances leave it unchanged.
	/// </summary>
	public static PlayGUIController playgui;
	void Awake() {
		if (playgui == null) {
			playgui = this;
		}
	}
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		PopulateList ();
	}
	void OnDisable() {
		// Every row is removed here so the next OnEnable rebuilds the list from current data
		// instead of appending to old rows.
		foreach (Transform child in LevelList.transform) {
			Destroy(child.gameObject);
		}
	}

	void OnDestroy() {

	}

	public void PopulateList() {
		Levels = new List<LevelLineItem> ();
		if (BuildingController.instance != null && PurchaseHandler.instance != null) {
			BuildingController.instance.RecalcBuildings ();
		}
		// Scroll target used if no row matches ShipController's current level.
		GameObject currentLevelItem = new GameObject ();
		LevelData[] allLevelData = ShipController.control.levelData;
		for (int levelIndex = 0; levelIndex < allLevelData.Length; levelIndex++) {
			LevelData ld = allLevelData[levelIndex];
			if (!ld.unlocked) {
				continue;
			}

			if (ld.lockedWhenLevelFinished) {
				LevelData other = ShipController.control.FindLevelDataByTag(ld.lockedOtherLevel);
				if (other != null && other.finishedLevel) {
					continue;
				}
			}

			float resourcePercentage;
			// Guards the division; a level with no resources to collect counts as 0% before the
			// finish bonus.
			if (ld.maximumResources > 0) {
				resourcePercentage = Mathf.Clamp ((float)ld.resourcesCollected / (float)ld.maximumResources, 0, 1);
			} else {
				resourcePercentage = 0;
			}

			// Resources give at most 70% and finishing a normal level adds the other 30%. A
			// finished boss level is set straight to 100%. Example: 5 of 10 resources on a
			// finished normal level gives 0.5 * 0.7 + 0.3 = 0.65, shown as "65%".
			resourcePercentage = resourcePercentage * .7f;

			if (ld.levelType != LevelData.LevelType.boss) {
				if (ld.finishedLevel) {
					resourcePercentage = resourcePercentage + .3f;
				}
			} else {
				if (ld.finishedLevel) {
					resourcePercentage = 1;
				}
			}

			string levelNumber = (levelIndex + 1).ToString();
			// The cast truncates, so 0.999 shows as "99%" rather than rounding up.
			string percentageText = ((int)(resourcePercentage * 100)) + "%";
			string bossFlag = string.Empty;
			if (ld.levelType == LevelData.LevelType.boss) {
				bossFlag = "BOSS";
			}

			string farmStatus = BuildingController.instance.GetFarmStatusForUIByLevelTag(ld.leveltag);

			GameObject g = Instantiate (LevelItemPrefab) as GameObject;
			LevelLineItem lli = g.GetComponent<LevelLineItem> ();

			lli.SetPercentageSlider (resourcePercentage);
			lli.SetPercentageText (percentageText);
			lli.SetTitle (ld.zoneName, levelNumber, bossFlag, farmStatus);
			lli.SetLevelCode (ld.leveltag);
			g.transform.SetParent (LevelList.transform);
			g.transform.localScale = Vector3.one;
			g.transform.localRotation = LevelList.transform.localRotation;
			g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);

			/*
			 * This will set the current tag item active and then the rest will be set inactive.
			 * */
			if (ShipController.control.currentLevel == ld.leveltag) {
				Debug.Log ("Level tag match found, activating...");
				lli.ActivateQuietly ();
				currentLevelItem = g;
			} else {
				lli.Deactivate();
			}
			Levels.Add (g.GetComponent<LevelLineItem> ());
		}

		/*
		 * This will set the selection to be the levelline item representing the currentLevels scene name
		 * and scroll to it or scroll to the bottom of the list
		 * */
		float levelSiblingIndex = (float)(currentLevelItem.transform.GetSiblingIndex () + 1);
		float numberOfChildren = (float)transform.GetComponent<ScrollRect>().content.transform.childCount;
		float scrollPos = levelSiblingIndex / numberOfChildren;
		transform.GetComponent <ScrollRect>().verticalNormalizedPosition = 1 - scrollPos;
	}

	/*
	 * Helper functions
	 * */
	public void DeactivateAllItems() {
		for (int i = 0; i < Levels.Count; i++) {
			Levels [i].Deactivate ();
		}
	}

	public void SetLevelString(string level) {
		// The change is logged only when the tag differs, but the assignment always happens.
		if (ShipController.control.currentLevel != level) {
			LoggingAssistant.PlayerChangedLevel (ShipController.control.currentLevel, level);
		}
		ShipController.control.currentLevel = level;
	}

	public void SetCustomLevelString(string level) {
	}
}
