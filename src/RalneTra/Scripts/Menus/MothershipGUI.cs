/*
 * Runs the mothership hangar menu: four tabbed screens (map, hardpoints, upgrades, customize), one
 * slot for detail panels, and counters for resources, nano cores and lootboxes. Start seeds the
 * counters and, outside the main menu and loadout generator, hides the object until Display shows
 * it and hides the follow cameras. Update compares cached values with ShipController and
 * LootboxController each frame and starts iTween animations whose onupdate calls UpdateRUValue or
 * UpdateNanoAmount by name. Each panel opener closes the previous panel through its Animator
 * before showing its own. Close and Launch save the controllers and remove spawned weapons, then
 * either return to the main menu, resume the current level in place or load a new scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using TORBENIA;
using UnityEngine.SceneManagement;
using TMPro;

public class MothershipGUI : MonoBehaviour, ICloseable {
	/// <summary>
	/// Set by the first instance to run Start; later instances don't replace it.
	/// </summary>
	public static MothershipGUI instance;

	[Header("Main Screens")]
	public TextMeshProUGUI resourceText;
	public TextMeshProUGUI nanoText;
	public TextMeshProUGUI sectorText;
    public TextMeshProUGUI lootboxText;

	public GameObject UpgradeScreen;
	public GameObject HardpointScreen;
	public GameObject MapScreen;
	public GameObject LootboxScreen;
	public GameObject StoreScreen;
	public GameObject CustomizeScreen;

	public Image mapButton;
	public Image turretButton;
	public Image upgradeButton;
	public Image customizeButton;

	public Color unselectedColour;
	public Color selectedColour;

	/// <summary>
	/// UpdateButton recolours only the button named here, so this must name the old tab while it is
	/// unhighlighted and the new tab while it is highlighted.
	/// </summary>
	private MothershipButton selectedButton;

	[Header("Buttons")]
	public GameObject launchButton;
	public GameObject closeButton;
	public GameObject sectorButton;


	[Header("Panels")]
	public GameObject panelWindow;
	public GameObject panelWarpLocation;
	public GameObject panelHardpointInfo;
	public GameObject panelHardpointSelect;
	public GameObject panelSubsystemSelect;
	public GameObject panelSubsystemInfo;
	public GameObject panelResearchItem;
	public GameObject panelCannotAfford;
	public GameObject panelPurchaseSuccessful;
	public GameObject panelLoadout;
	public GameObject panelMissingLoadout;
	/// <summary>
	/// Cleared by ClosePanel and set by every panel opener; DisablePanel reads it to decide whether
	/// to hide panelWindow.
	/// </summary>
	private bool isPanelOpen;

	[Header("Storage")]
	public GameObject storageButtHolder;
	public HardpointLocation storageHardpoint;
	
	/// <summary>
	/// ClosePanel uses this to choose which panel gets the Exit trigger. Nothing resets it on
	/// close, so a later ClosePanel fires the same trigger again.
	/// </summary>
	PanelType panelOpen;
	/// <summary>
	/// Tells OpenStore which store event to log when it is opened from the cannot-afford popup.
	/// </summary>
	bool lastOpenWasWeapon;

	[Header("Data")]
	public FiringArcData[] firingArcPictures;
	public WeaponIconData[] weaponIconPictures;
	public SubSystemDataIconData[] SubsystemIconPictures;
	public SubSystemLocationIconData[] SubSystemLocationIconPictures;
	public SystemUpgradeIconData[] UpgradeIconPictures;
	/// <summary>
	/// Level tags in play order; Start turns the current level's position in this array into the
	/// sector label.
	/// </summary>
	public string[] levelOrder;


	[Header("Loadout Generator Stuff")]
	public bool isLoadoutGenerator;
	/// <summary>
	/// Last values shown on screen; Update compares them with the live values to detect a change
	/// that needs an animated counter.
	/// </summary>
	long ruUpdate;
	int nanoUpdate;

	/// <summary>
	/// Filled by Display; Launch turns these cameras back on when it resumes the current level, so
	/// that path needs Display to have run first.
	/// </summary>
	CameraFollow[] cfs;
	
	void Start() {
		/*
		 * Singleton code
		 * */
		if (instance == null) {
			instance = this;
		}
		
		// Shows the starting value at once, without an animation.
		ruUpdate = ShipController.control.Resources;
		UpdateRUValue (ruUpdate);
		if (!isLoadoutGenerator) {
			nanoUpdate = LootboxController.instance.RespawnCores;
			UpdateNanoAmount (nanoUpdate);
		}
		PrimeButtons ();
		
		if (MainMenuGui.instance != null) {
			sectorText.text = "HANGAR";
		} else {
			// Falls back to sector 1 if the current level isn't listed, and the last match wins if
			// a tag repeats. Example: five tags with the current level at index 2 gives "SECTOR 3
			// OF 5".
			int num = 1;
			for(int q=0;q<levelOrder.Length;q++) {
				if(levelOrder[q] == ShipController.control.currentLevel) {
					num = q + 1;
				}
			}
			
			sectorText.text = "SECTOR " + num.ToString() + " OF " + levelOrder.Length.ToString();
		}
		// Outside the main menu the hangar starts hidden until Display. In the menu, the first
		// Start after a level return saves once and sets the flag so the save isn't repeated.
		if (!ShipController.control.isMainMenu && !isLoadoutGenerator) {
			gameObject.SetActive(false);
		} else if (!ShipController.control.hasProcessedLevelReturn) {
			ShipController.control.hasProcessedLevelReturn = true;
			ShipController.control.Save ();
		}
	}

	void Update() {
		if (!isLoadoutGenerator) {
			if (ruUpdate != ShipController.control.Resources) {
				// The tween runs on int values, so it is used only when both values are below
				// int.MaxValue; Convert.ToInt32 would throw on a larger long. Otherwise the long
				// overload sets the text directly.
				if(ShipController.control.Resources < int.MaxValue && ruUpdate < int.MaxValue) {
					iTween.ValueTo (gameObject, iTween.Hash (
						"time", 1,
						"from", System.Convert.ToInt32(ruUpdate),
						"to", System.Convert.ToInt32(ShipController.control.Resources),
						"easetype", iTween.EaseType.easeOutExpo,
						"onupdate", "UpdateRUValue"
					));
				} else {
					UpdateRUValue(ShipController.control.Resources);
				}
				// Stored at once so each change starts one tween, not a new tween every frame.
				ruUpdate = ShipController.control.Resources;
			}
			
			if (nanoUpdate != LootboxController.instance.RespawnCores) {
				iTween.ValueTo (gameObject, iTween.Hash (
					"time", 1,
					"from", nanoUpdate,
					"to", LootboxController.instance.RespawnCores,
					"easetype", iTween.EaseType.easeOutExpo,
					"onupdate", "UpdateNanoAmount"
				));
				nanoUpdate = LootboxController.instance.RespawnCores;
			}
			
			UpdateLootbox();
			// The storage button appears when either inventory check, called with true and with
			// false, reports items.
			if (InventoryController.HasItemsInInventory (true) || InventoryController.HasItemsInInventory (false)) {
				storageButtHolder.SetActive (true);
			} else {
				storageButtHolder.SetActive (false);
			}
		}
	}

	public void OpenStoragePanel() {
		OpenPanelHardpointSelectPanel (storageHardpoint);
	}

    void UpdateLootbox() {
        if (LootboxController.instance.LootboxAvailableToOpen())
        {
            lootboxText.text = LootboxController.instance.LootboxesAvailable().ToString() + " Available";
        } else
        {
            lootboxText.text = "0 Available";
        }
    }

    /// <summary>
    /// The int overload receives iTween's onupdate values and the long one takes direct updates. N0
    /// adds the current culture's group separators, for example 1234567 becomes "1,234,567".
    /// </summary>
    void UpdateRUValue(int amount) {
		resourceText.text = string.Format ("{0:N0}", amount);
	}

	void UpdateRUValue(long amount) {
		resourceText.text = string.Format ("{0:N0}", amount);
	}

	void UpdateNanoAmount(int amount) {
		nanoText.text = string.Format ("{0:N0}", amount);
	}

	/*
	 * 
	 * PANELS
	 * */

	public void ClosePanel() {
		// Hides both overlay popups, then plays the exit animation of the panel panelOpen names. A
		// type with no case, such as MissingWeapon, hides the whole panelWindow instead.
		if (panelCannotAfford.activeInHierarchy) {
			panelCannotAfford.SetActive(false);
		}
		if (panelPurchaseSuccessful.activeInHierarchy) {
			panelPurchaseSuccessful.SetActive(false);
		}
		isPanelOpen = false;
		switch (panelOpen) {
		case PanelType.HardPointInfo: panelHardpointInfo.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.HardPointSelect:  panelHardpointSelect.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.WarpLocation: panelWarpLocation.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.SubsystemSelect: panelSubsystemSelect.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.SubsystemInfo: panelSubsystemInfo.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.ResearchItem: panelResearchItem.GetComponent<Animator>().SetTrigger("Exit"); break;
		case PanelType.Loadout: panelLoadout.GetComponent<Animator>().SetTrigger("Exit"); break;
		default :  panelWindow.SetActive(false); break;
		}
	}

	public void DisablePanel(){
		// Hides the window only while no panel is marked open, so a call arriving after a new
		// panel opened leaves that panel visible.
		if (!isPanelOpen) {
			panelWindow.SetActive(false);
		}
	}

	/*
	 * Open panel functions
	 * */
	public void OpenPanelWayPointPanel(string leveltag) {
		// Each opener calls ClosePanel first and sets isPanelOpen only after it, because
		// ClosePanel clears that flag.
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.WarpLocation;
		panelWindow.SetActive (true);
		panelWarpLocation.SetActive (true);
		panelWarpLocation.GetComponent<WarpLocationPanel> ().LoadLevel (leveltag);
	}

	public void ReloadWaypointData() {
		// Every destination point and travel line in the scene checks its level again.
		DestinationPoint[] destinationpoints = FindObjectsOfType<DestinationPoint>();
		TravelLine[]  travellines = FindObjectsOfType<TravelLine>();
		
		foreach (DestinationPoint dp in destinationpoints) {
			dp.CheckLevel();
		}
		
		foreach (TravelLine tl in travellines) {
			tl.CheckLevel();
		}
	}
	
	public void OpenPanelHardpointInfoPanel(HardpointLocation hardpointloc){
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.HardPointInfo;
		panelWindow.SetActive (true);
		panelHardpointInfo.SetActive (true);
		panelHardpointInfo.GetComponent<HardpointInfo> ().LoadData (hardpointloc);
		lastOpenWasWeapon = true;
	}

	public void OpenPanelHardpointSelectPanel(HardpointLocation hardpointloc){
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.HardPointSelect;
		panelWindow.SetActive (true);
		panelHardpointSelect.SetActive (true);
		panelHardpointSelect.GetComponent<WeaponSelect>().LoadData (hardpointloc);
		lastOpenWasWeapon = true;
	}

	public void OpenPanelSubSystemSelectPanel(SubSystemLocation location) {
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.SubsystemSelect;
		panelWindow.SetActive (true);
		panelSubsystemSelect.SetActive (true);
		panelSubsystemSelect.GetComponent<SubSystemSelect> ().LoadData (location);
		lastOpenWasWeapon = false;
	}

	public void OpenPanelSubSystemInfoPanel(SubSystemLocation location) {
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.SubsystemInfo;
		panelWindow.SetActive (true);
		panelSubsystemInfo.SetActive (true);
		panelSubsystemInfo.GetComponent<SubSystemInfo> ().LoadData (location);
		lastOpenWasWeapon = false;
	}

	public void OpenPanelResearchItem(SystemUpgradeType upgradeType, int level) {
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.ResearchItem;
		panelWindow.SetActive (true);
		panelResearchItem.SetActive (true);
		panelResearchItem.GetComponent<ResearchItem> ().LoadData (upgradeType, level);
		lastOpenWasWeapon = false;
	}

	public void OpenPanelLoadout() {
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.Loadout;
		panelWindow.SetActive (true);
		panelLoadout.SetActive (true);
		lastOpenWasWeapon = false;
	}

	public void OpenPanelMissingWeapons(int loadoutID) {
		ClosePanel ();
		isPanelOpen = true;
		panelOpen = PanelType.MissingWeapon;
		panelWindow.SetActive (true);
		panelMissingLoadout.SetActive (true);
		lastOpenWasWeapon = false;
	}


	/*
	 * Cannot afford panel functions
	 * */
	public void OpenCannotAffordPanel() {
		// Shown on top of the current panel without changing panelOpen; ClosePanel also hides it.
		panelCannotAfford.SetActive (true);
	}

	public void CloseCannotAffordPanel() {
		panelCannotAfford.SetActive (false);
	}

	/*
	 * Purchase made panel functions
	 * */
	public void OpenPurchaseSuccessfulPanel() {
		panelPurchaseSuccessful.SetActive (true);
	}
	
	public void ClosePurchaseSuccessfulPanel() {
		panelPurchaseSuccessful.SetActive (false);
	}

	/*
	 * Menu Actions
	 * */
	public void OpenWayPoints() {
		CloseScreens ();
		// The old tab is unhighlighted before selectedButton changes; swapping these steps would
		// leave two tabs highlighted.
		UpdateButton (unselectedColour);
		selectedButton = MothershipButton.Map;
		UpdateButton (selectedColour);
		MapScreen.SetActive (true);
		ReloadWaypointData();
	}

	public void OpenLootboxes() {
		LootboxScreen.SetActive (true);
		LootboxScreen.GetComponent<LootboxGUI> ().Show (false);
	}
	
	public void OpenStore() {
		// Only the logged event depends on this check; the store opens in both cases.
		if (!AndroidSecurity.VerifyGooglePlayInstaller ()) {
			LoggingAssistant.PlayerClickedStoreFake ();
		} else {
			LoggingAssistant.PlayerClickedStoreReal ();
		}
		StoreScreen.SetActive (true);
		// If the store is opened from the cannot-afford popup, the popup closes and the weapon or
		// subsystem variant is logged.
		if (panelCannotAfford.activeInHierarchy) {
			panelCannotAfford.SetActive(false);
			if(lastOpenWasWeapon) {
				LoggingAssistant.PlayerClickedStoreWeapon(ShipController.control.currentLevel, ShipController.control.Resources);
			} else {
				LoggingAssistant.PlayerClickedStoreSubSystem(ShipController.control.currentLevel, ShipController.control.Resources);
			}
		} else {
			LoggingAssistant.PlayerClickedStore(ShipController.control.currentLevel, ShipController.control.Resources);
		}
	}

	public void OpenUpgrades() {
		CloseScreens ();
		UpdateButton (unselectedColour);
		selectedButton = MothershipButton.Upgrade;
		UpdateButton (selectedColour);
		UpgradeScreen.SetActive (true);
	}

	public void OpenHardpoints() {
		CloseScreens ();
		UpdateButton (unselectedColour);
		selectedButton = MothershipButton.Turret;
		UpdateButton (selectedColour);
		HardpointScreen.SetActive (true);
	}

	public void OpenCustomize() {
		CloseScreens ();
		UpdateButton (unselectedColour);
		selectedButton = MothershipButton.Customize;
		UpdateButton (selectedColour);
		CustomizeScreen.SetActive (true);
		CustomizeScreen.GetComponent<CosmeticGUI> ().Load ();
	}

	void CloseScreens() {
		ClosePanel ();
		if (!isLoadoutGenerator) {
			// Stops the cosmetic preview boat from moving whenever the screens change; this step
			// is skipped in loadout-generator mode.
			CosmeticPreviewScene.instance.GetComponentInChildren<CosmeticBoatHolder>(true).allowMovement = false;
		}
		if (MapScreen.activeInHierarchy) {
			MapScreen.SetActive (false);
		}
		if (UpgradeScreen.activeInHierarchy) {
			UpgradeScreen.SetActive(false);
		}
		if (HardpointScreen.activeInHierarchy) {
			HardpointScreen.SetActive (false);
		}
		if (CustomizeScreen.activeInHierarchy) {
			CustomizeScreen.SetActive (false);
		}
	}

	void PrimeButtons() {
		// The turret tab starts highlighted to match selectedButton, so the first UpdateButton
		// call unhighlights the right button.
		turretButton.color = selectedColour;
		selectedButton = MothershipButton.Turret;
		mapButton.color = unselectedColour;
		customizeButton.color = unselectedColour;
		upgradeButton.color = unselectedColour;

		// In the main menu the close button replaces the launch and sector buttons.
		if (MainMenuGui.instance != null) {
			launchButton.SetActive (false);
			closeButton.SetActive (true);
			sectorButton.SetActive (false);
		}
	}

	void UpdateButton(Color color) {
		switch (selectedButton) {
		case MothershipButton.Map:
			mapButton.color = color;
			break;
		case MothershipButton.Turret:
			turretButton.color = color;
			break;
		case MothershipButton.Upgrade:
			upgradeButton.color = color;
			break;
		case MothershipButton.Customize:
			customizeButton.color = color;
			break;
		}
	}

	/*
	 * 
	 * Get picture functions
	 * */

	public WeaponIconData GetWeaponIconData(WeaponType weaponType) {
		// Linear search that returns the first entry matching the weapon type, ignoring its level
		// field. It returns null on a miss, and the next two lookups work the same way.
		foreach (WeaponIconData wid in weaponIconPictures) {
			if(wid.weaponType == weaponType) {
				return wid;
			}
		}
		return null;
	}

	public SubSystemDataIconData GetSubSystemIconData(SubSystemType sst) {
		foreach (SubSystemDataIconData ssdid in SubsystemIconPictures) {
			if (sst == ssdid.type) {
				return ssdid;
			}
		}
		return null;
	}

	public SubSystemLocationIconData GetSubSystemLocationIconData(SubSystemLocation location) {
		foreach (SubSystemLocationIconData slid in SubSystemLocationIconPictures) {
			if (slid.location == location) {
				return slid;
			}
		}
		return null;
	}

	public SystemUpgradeIconData GetSystemUpgradeIconData(SystemUpgradeType upgradeType, int level) {
		foreach (SystemUpgradeIconData sylid in UpgradeIconPictures) {
			if (sylid.type == upgradeType && sylid.level == level) {
				return sylid;
			}
		}
		// Unlike the other lookups this never returns null: a miss gives a new entry whose type is
		// Nothing.
		return new SystemUpgradeIconData{ type = SystemUpgradeType.Nothing };
	}
	public void Display() {
		Debug.Log ("Running display");

		// Every follow camera is hidden and the array is kept so Launch can turn the same cameras
		// back on.
		cfs = FindObjectsOfType<CameraFollow> ();
		foreach (CameraFollow cf in cfs) {
			cf.gameObject.SetActive (false);
			Debug.Log ("Setting camera inactive");
		}

		gameObject.SetActive (true);
		ReloadWaypointData ();
		System.GC.Collect ();
		AudioListener.volume = ShipController.control.gameVolume;
	}

	void OnEnable() {
		if (BackHander.instance != null) {
			// Pushed onto BackHander's stack while the object is active and removed silently in
			// OnDisable.
			BackHander.instance.PushOntoStack (this);
		}
	}
	void OnDisable() {
		if (BackHander.instance != null) {
			BackHander.instance.PopOffSilently (this);
		}
	}

	public void SilentClose() {
		Close ();
	}

	/// <summary>
	/// Inside a level (no main menu), closing means launching. Otherwise it saves every controller,
	/// strips spawned weapons, reloads hardpoints and cosmetics, and hands control back to the main
	/// menu. It always returns true.
	/// </summary>
	public bool Close() {
		if (MainMenuGui.instance == null) {
			Launch();
			return true;
		}
		ShipController.control.Save ();
		LootboxController.instance.Save ();
		BuildingController.instance.Save ();
		if (EndlessController.instance != null) {
			EndlessController.instance.Save();
		}
		Hardpoint[] hardpoints = FindObjectsOfType<Hardpoint>();
		WeaponControl.weaponcontrol.ClearWeapons();
		List<BaseWeapon> rawWeaponList = WeaponControl.weaponcontrol.RawWeaponList();
		// Walked from the last index down, so if Remove shrinks this list the entries still to
		// visit keep their indices. Static turrets are skipped.
		for (int i=(rawWeaponList.Count-1);i>-1;i--) {
			if (!rawWeaponList[i].isStaticTurret) {
				WeaponControl.weaponcontrol.Remove(rawWeaponList[i]);
				IDrone drone = rawWeaponList[i].GetComponent<IDrone>();
				if(drone != null) {
					drone.CleanUp();
				}
			}
		}
		rawWeaponList = null;
		foreach (Hardpoint hardpoint in hardpoints) {
			for (int k = hardpoint.transform.childCount - 1; k >= 0; k--) {
				// Every child of each hardpoint is destroyed, including any weapon object that was
				// not in the list above.
				Destroy (hardpoint.transform.GetChild (k).gameObject);
			}
		}
		BaseWeapon[] ourWeapons = FindObjectsOfType<BaseWeapon>();
		// Only weapons with an IDrone component are cleaned up. Destroy on the component removes
		// that component, not its GameObject.
		for(int j=ourWeapons.Length-1;j>-1;j--) {
			IDrone drone = ourWeapons[j].GetComponent<IDrone>();
			if(drone != null) {
				drone.CleanUp();
				Destroy (ourWeapons[j]);
			}
		}
		
		WeaponControl.weaponcontrol.ReloadHardPointData ();
		CosmeticLoader[] cosmeticLoaders = FindObjectsOfType<CosmeticLoader> ();
		// Only the first loader that isn't a preview manager reloads the cosmetic loadout, and the
		// break stops after it.
		for (int i=0; i<cosmeticLoaders.Length; i++) {
			if (!cosmeticLoaders [i].previewManager) {
				cosmeticLoaders [i].LoadCosmeticLoadout (false);
				break;
			}
		}
		ShipController.control.isMainMenu = false;
		// Game time is set back to normal before the main menu takes over.
		Time.timeScale = 1;
		MainMenuGui.instance.Display ();
		gameObject.SetActive (false);
		return true;
	}

	public void Launch() {
		// If the loaded level is the current one, play resumes in place. In every other case,
		// including when no LevelController exists, LoadingScene loads and the current level's
		// story data is reloaded first.
		ShipController.control.Save ();
		LootboxController.instance.Save ();
		BuildingController.instance.Save ();
		if (EndlessController.instance != null) {
			EndlessController.instance.Save();
		}
		if (AudioController.music != null) {
			AudioController.music.SetMusic("ambient", false);
		}
		if (LevelController.levelcontroller != null) {
			if (LevelController.levelcontroller.levelTag == ShipController.control.currentLevel) {
				Hardpoint[] hardpoints = FindObjectsOfType<Hardpoint> ();
				WeaponControl.weaponcontrol.ClearWeapons ();
				List<BaseWeapon> rawWeaponList = WeaponControl.weaponcontrol.RawWeaponList ();
				for (int i=(rawWeaponList.Count-1); i>-1; i--) {
					if (!rawWeaponList [i].isStaticTurret) {
						WeaponControl.weaponcontrol.Remove (rawWeaponList [i]);
						IDrone drone = rawWeaponList [i].GetComponent<IDrone> ();
						if (drone != null) {
							drone.CleanUp ();
						}
					}
				}
				rawWeaponList = null;
				foreach (Hardpoint hardpoint in hardpoints) {
					for (int k = hardpoint.transform.childCount - 1; k >= 0; k--) {
						Destroy (hardpoint.transform.GetChild (k).gameObject);
					}
				}
				BaseWeapon[] ourWeapons = FindObjectsOfType<BaseWeapon> ();
				for (int j=ourWeapons.Length-1; j>-1; j--) {
					IDrone drone = ourWeapons [j].GetComponent<IDrone> ();
					if (drone != null) {
						drone.CleanUp ();
						Destroy (ourWeapons [j]);
					}
				}
				
				WeaponControl.weaponcontrol.ReloadHardPointData ();
				// Brings back the cameras Display hid.
				foreach (CameraFollow cf in cfs) {
					cf.gameObject.SetActive (true);
				}
				CosmeticLoader[] cosmeticLoaders = FindObjectsOfType<CosmeticLoader> ();
				for (int i=0; i<cosmeticLoaders.Length; i++) {
					if (!cosmeticLoaders [i].previewManager) {
						cosmeticLoaders [i].LoadCosmeticLoadout (false);
						break;
					}
				}
				ShipController.control.isMainMenu = false;
				gameObject.SetActive (false);
				// Cached subsystem and upgrade calculations are cleared now that the loadout may
				// have changed.
				ShipController.control.ClearSubSystemCalculations ();
				ShipController.control.ClearUpgradeCalculations ();
				Time.timeScale = 1;
				GuiController.report.SetBoostChargeAvailableMaxValue (ShipController.control.ShipDashChargeQuantity ());
				if (GuiController.report) {
					GuiController.report.exitMothership ();
					SubsystemLoader.instance.LoadSubsystems ();
				}
				// Cloak, alternator, synthesizer and phase boost are reset when play resumes from
				// the hangar.
				CombatController.combatcontroller.SetCloakedStatus (false);
				CombatController.combatcontroller.DeactivateAlternator ();
				CombatController.combatcontroller.DeactivateSynthesizer ();
				CombatController.combatcontroller.DeactivatePhaseBoost ();
				System.GC.Collect ();
			} else {
				ShipController.control.isMainMenu = false;
				StoryController.controller.Load ();
				Time.timeScale = 1f;
				SceneManager.LoadScene ("LoadingScene");
			}
		} else {
			// The level-start event is logged only when no LevelController is present.
			LoggingAssistant.PlayerStartsLevel(ShipController.control.currentLevel);
			ShipController.control.isMainMenu = false;
			StoryController.controller.Load ();
			Time.timeScale = 1f;
			SceneManager.LoadScene ("LoadingScene");
		}
	}
	
	public void WipeLevelProgression() {
		StoryController.controller.WipeCurrentStoryFlags ();
		StoryController.controller.Save ();
		ShipController.control.isMainMenu = false;
		StoryController.controller.Load ();
		Time.timeScale = 1f;
		// Resets the collected resources of the level that is running, so it needs a
		// LevelController in the scene.
		ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag).resourcesCollected = 0;
		SceneManager.LoadScene ("LoadingScene");
	}

	public void GenerateLoadoutPack() {
		// Builds a loadout pack and logs its serialized form to the console; nothing keeps the
		// pack.
		Loadout loadout = new Loadout ();
		LoadoutPack loadoutPack = loadout.GenerateLoadoutPack ();
		Debug.Log (loadout.SerializeLoadout (loadoutPack));
	}
}


/// <summary>
/// Inspector-editable entries, each pairing a key with its sprite; MothershipGUI searches arrays of
/// the icon entries below by key.
/// </summary>
[System.Serializable]
public class FiringArcData {
	public HardpointLocation location;
	public Sprite firingArcTexture;
}

/// <summary>
/// GetWeaponIconData matches on weaponType only, so when several levels share a type the first
/// entry wins.
/// </summary>
[System.Serializable]
public class WeaponIconData {
	public WeaponType weaponType;
	public Sprite weaponIcon;
	public int level;
}

[System.Serializable]
public class SubSystemDataIconData {
	public SubSystemType type;
	public Sprite subSystemIcon;
}

[System.Serializable]
public class SubSystemLocationIconData {
	/// <summary>
	/// Each entry also carries a display name next to the location icon.
	/// </summary>
	public SubSystemLocation location;
	public Sprite locationIcon;
	public string locationName;
}
