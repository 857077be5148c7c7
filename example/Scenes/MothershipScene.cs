// The mothership scene (ShipController.ReturnToMenu loads it): the hub between levels. It holds the hub's
// screens (MothershipGUI: research, hardpoints and subsystems, loadouts, the map, lootboxes, the store, the
// cosmetics), the ship as the hangar shows it (its Hardpoints, the CosmeticLoader, WeaponControl), the preview
// scene of the customize screen, the farms and an EventSystem. The hub's points, map nodes and store buttons
// follow the persistent controllers' tables (ShipController, PurchaseHandler, BuildingController). Its launch
// button loads "LoadingScene", registered here too, which starts ShipController.NewGame for the current level.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MothershipScene
{
    /// <summary>The tag of the main menu's LevelController (its hangar's combat controller reads it): no level has it.</summary>
    public const string HubTag = "mothership";

    /// <summary>
    /// Set by BuildHub each time it runs and returned from it. Every later rebuild overwrites it.
    /// </summary>
    public static MothershipGUI GUI;
    /// <summary>
    /// Only BuildHub with hangarShip true assigns this. A build without the hangar ship leaves the
    /// value from an earlier build in place, because the field is static and nothing clears it.
    /// </summary>
    public static GameObject Ship;

    /// <summary>
    /// Assigned while BuildGUI runs; LoadoutButton is assigned in BuildHardpointScreen. Each
    /// rebuild replaces them with the new scene's buttons.
    /// </summary>
    public static Button MapButton, TurretButton, UpgradeButton, CustomizeButton, LootboxButton, StoreButton;
    public static Button LaunchButton, CloseButton, SectorButton, StorageButton, LoadoutButton;

    /// <summary>
    /// These lists are static, so they outlive a scene. BuildHub clears all of them except Farms
    /// before the screen builders refill them; Build clears Farms before BuildFarms adds to it.
    /// </summary>
    public static readonly List<UpgradePoint> UpgradePoints = new List<UpgradePoint>();
    public static readonly List<HardpointPoint> HardpointPoints = new List<HardpointPoint>();
    public static readonly List<SubSystemPoint> SubSystemPoints = new List<SubSystemPoint>();
    public static readonly List<DestinationPoint> DestinationPoints = new List<DestinationPoint>();
    public static readonly List<LootboxGUIPurchaseButton> StoreButtons = new List<LootboxGUIPurchaseButton>();
    public static readonly List<Building> Farms = new List<Building>();

    /// <summary>
    /// The panel scripts are stored here as BuildPanels, BuildLootboxScreen, BuildCustomizeScreen
    /// and BuildStore create them, and each build overwrites them.
    /// </summary>
    public static ResearchItem Research;
    public static HardpointInfo HardpointInfo;
    public static WeaponSelect WeaponSelect;
    public static SubSystemSelect SubSystemSelect;
    public static SubSystemInfo SubSystemInfo;
    public static WarpLocationPanel WarpPanel;
    public static LootboxGUI Lootbox;
    public static PurchaseGUI Store;
    public static CosmeticGUI Cosmetics;
    public static CosmeticPreviewPanel CosmeticPreview;
    /// <summary>The hardpoint info panel's sale confirmation: sell (RU back), store (into the inventory), cancel.</summary>
    public static Button SellButton, StoreWeaponButton, CancelSaleButton;

    /// <summary>
    /// Registers two scene builders with EngineHost by name; both lambdas ignore the scene
    /// argument. "Mothership" runs Build, and "LoadingScene" creates just one object that holds a
    /// LevelLoader.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Mothership", scene => Build());
        EngineHost.RegisterScene("LoadingScene", scene => new GameObject("LevelLoader").AddComponent<LevelLoader>());
    }

    /// <summary>
    /// Returns the first point whose upgrade type and level both match, or null when none does. The
    /// null test also skips entries left from a scene that has been unloaded, since Unity's
    /// overloaded equality treats destroyed components as null.
    /// </summary>
    public static UpgradePoint UpgradePoint(SystemUpgradeType type, int level)
    {
        return UpgradePoints.Find(p => p != null && p.upgrade == type && p.level == level);
    }

    /// <summary>
    /// Looks up a point by hardpoint location in the same way. If two points share a location, the
    /// one added first wins.
    /// </summary>
    public static HardpointPoint HardpointPoint(HardpointLocation location)
    {
        return HardpointPoints.Find(p => p != null && p.location == location);
    }

    /// <summary>
    /// Matches the level tag against each point's levelName. BuildMapScreen only creates points for
    /// story-mode levels, so any other tag returns null.
    /// </summary>
    public static DestinationPoint DestinationPoint(string levelTag)
    {
        return DestinationPoints.Find(p => p != null && p.levelName == levelTag);
    }

    static void Build()
    {
        // Farms is cleared here rather than in BuildHub, because only this scene builds farms; the
        // other scenes that call BuildHub do not touch the list.
        Farms.Clear();

        // the hub is a menu: the player is not flying here (MainMenuGui.Display says the same on the menu scene)
        ShipController.control.isMainMenu = true;

        // Without an EventSystem, the canvas buttons built below would never receive clicks.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject camera = new GameObject("Main Camera");
        // The tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        // Places the camera 40 units up and 30 back from the origin, and LookAt tilts it down onto
        // the hangar at the origin.
        camera.transform.position = new Vector3(0f, 40f, -30f);
        camera.transform.LookAt(Vector3.zero);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        // what the hub's screens read even when idle (it gives the prices of upgrades and weapons). No LevelController: the
        // hub is no level (MothershipGUI.Launch); the combat controller's start sets the multipliers of the one the menu or
        // the level left (LevelController.levelcontroller)
        Kit.Add<CombatController>("CombatController", null, c => c.isMainMenuController = true);

        GameObject canvas = new GameObject("MothershipCanvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        // true asks BuildHub to build the parked ship and its WeaponControl as well, which the
        // level scenes skip.
        BuildHub(canvas.transform, true);
        BuildFarms();
        Kit.Add<MothershipInterstitial>("MothershipInterstitial");
    }

    /// <summary>The hub's screens (MothershipGUI with its panels, the store, the customize screen's preview scene) under
    /// parent, as the scenes that hold the hub have them: the mothership, the main menu's hangar, the levels. With
    /// hangarShip, the ship parked in the hangar and its WeaponControl come first (the levels have their own).
    /// The hub hides itself when it starts outside a menu (ShipController.isMainMenu false).</summary>
    public static MothershipGUI BuildHub(Transform parent, bool hangarShip)
    {
        // Clears the static point lists first so that lookups never return points from a previous
        // scene. The builders below append to these lists.
        UpgradePoints.Clear();
        HardpointPoints.Clear();
        SubSystemPoints.Clear();
        DestinationPoints.Clear();
        StoreButtons.Clear();

        if (hangarShip)
        {
            Ship = BuildShip();
            Kit.Add<WeaponControl>("WeaponControl");
        }
        // The store is built before the GUI because BuildGUI stores it as the GUI's StoreScreen,
        // and ExitClips receives both.
        GameObject store = BuildStore();
        GUI = BuildGUI(parent, store);
        ExitClips(GUI, store);
        BuildPreviewScene();

        // Runs after everything is built, so that buttons added inside Kit.Add setups without a
        // target graphic are covered, including those on objects that start inactive.
        ButtonImages(parent.gameObject);
        ButtonImages(store);
        Kit.ButtonSounds(parent.gameObject);
        Kit.ButtonSounds(store);
        return GUI;
    }

    // ---- the ship in the hangar ----

    static GameObject BuildShip()
    {
        // The ship stays inactive while it is assembled. Unity defers Awake on components added to
        // an inactive object until it is activated, so every field set below is in place before
        // any of their Awake calls run.
        GameObject ship = new GameObject("PlayerShip");
        ship.SetActive(false);
        // Kinematic, so physics never moves the parked ship.
        ship.AddComponent<Rigidbody>().isKinematic = true;
        ship.AddComponent<SetStaticShipObject>();
        // Creates one Hardpoint child per entry in ShipController's hardpoint table, named by its
        // tag, and copies the tag, friendly name and current weapon type from that entry.
        foreach (HardpointData data in ShipController.control.hardPoints)
        {
            Kit.Add<Hardpoint>(data.hardpointtag, ship.transform, h =>
            {
                h.hardpointTag = data.hardpointtag;
                h.hardpointFriendlyName = data.friendlyName;
                h.weapType = data.currentWeaponType;
            });
        }
        // parked: its movement script is off in the hangar (the cosmetic loader binds its engine trail)
        MoveTowards move = ship.AddComponent<MoveTowards>();
        Kit.Fill(move);
        move.enabled = false;
        // The default trail has to exist before the loader, so that its object can be handed over
        // as defaultTrail.
        BaseEngineTrail trail = Kit.Add<BaseEngineTrail>("DefaultTrail", ship.transform);
        CosmeticLoader loader = ship.AddComponent<CosmeticLoader>();
        loader.defaultTrail = trail.gameObject;
        CosmeticPoints(loader);
        Kit.Fill(loader);
        // Activation happens last, after Kit.Fill, so that Awake on every component sees a
        // complete ship.
        ship.SetActive(true);
        return ship;
    }

    static void BuildFarms()
    {
        // With no BuildingController instance, the hub simply has no farms, and Farms stays empty.
        if (BuildingController.instance == null)
            return;
        int i = 0;
        // Creates one Building per BuildingController entry, copying its tag and whether it is a
        // nano farm.
        foreach (BuildingController.BuildingItem item in BuildingController.instance.buildings)
        {
            Building farm = Kit.Add<Building>(item.buildingTag, null, b =>
            {
                b.buildingTag = item.buildingTag;
                b.nanoFarm = item.nanoFarm;
                b.statusText.text = "<color=#ffffff80>STATUS:  </color>*progress*";
                b.collectEffectString = "resourcePickup";
                b.activateEffectString = "resourcePickup";
                // HexGrid is created inactive, as the Kit.Child argument false shows; it is the
                // object the farm switches on when activated.
                b.activateGOs = new[] { Kit.Child(b.transform, "HexGrid", false) };
                Button(b.buttonBox.transform, "ActivateButton", b.ActivateTimer, out b.activateButton);
                Button(b.buttonBox.transform, "CollectButton", b.CollectRU, out b.collectButton);
                // Both action buttons start hidden.
                b.activateButton.SetActive(false);
                b.collectButton.SetActive(false);
            });
            // in range of the hangar: its panel shows
            farm.transform.position = new Vector3(30f, 0f, 10f * i++);
            Farms.Add(farm);
        }
    }

    // ---- the hub's screens ----

    static MothershipGUI BuildGUI(Transform canvas, GameObject store)
    {
        // The root stays inactive until Kit.Fill has run at the end, for the same reason as the
        // ship: MothershipGUI and the points under it only wake once every field is set.
        GameObject root = new GameObject("MothershipGUI");
        root.SetActive(false);
        root.transform.SetParent(canvas, false);
        root.AddComponent<RectTransform>();
        // first: the points of its screens ask it for their icons when they start
        MothershipGUI gui = root.AddComponent<MothershipGUI>();
        Transform t = root.transform;
        gui.unselectedColour = new Color(1f, 1f, 1f, 0.5f);
        gui.selectedColour = Color.white;
        gui.StoreScreen = store;

        // The GUI keeps the Image of each of these four tab buttons, and it colours those images
        // with the selected and unselected colours set above.
        gui.mapButton = Button(t, "MapButton", gui.OpenWayPoints, out MapButton).image;
        gui.turretButton = Button(t, "TurretButton", gui.OpenHardpoints, out TurretButton).image;
        gui.upgradeButton = Button(t, "UpgradeButton", gui.OpenUpgrades, out UpgradeButton).image;
        gui.customizeButton = Button(t, "CustomizeButton", gui.OpenCustomize, out CustomizeButton).image;
        LootboxButton = Button(t, "LootboxButton", gui.OpenLootboxes);
        StoreButton = Button(t, "StoreButton", gui.OpenStore);
        LaunchButton = Button(t, "LaunchButton", gui.Launch, out gui.launchButton);
        CloseButton = Button(t, "CloseButton", gui.SilentClose, out gui.closeButton);
        // Hidden at first; the GUI decides when closing is offered.
        CloseButton.gameObject.SetActive(false);
        // The sector button opens the same waypoint map as MapButton.
        SectorButton = Button(t, "SectorButton", gui.OpenWayPoints, out gui.sectorButton);
        StorageButton = Button(t, "StorageButton", gui.OpenStoragePanel, out gui.storageButtHolder);
        gui.storageButtHolder.SetActive(false);

        // All screens exist before BuildPanels and FillIconData run, so everything is in place
        // when the root is activated.
        gui.UpgradeScreen = BuildUpgradeScreen(t);
        gui.HardpointScreen = BuildHardpointScreen(t, gui);
        gui.MapScreen = BuildMapScreen(t);
        gui.LootboxScreen = BuildLootboxScreen(t);
        gui.CustomizeScreen = BuildCustomizeScreen(t);
        BuildPanels(t, gui);
        FillIconData(gui);

        Kit.Fill(gui);
        root.SetActive(true);
        return gui;
    }

    static GameObject BuildUpgradeScreen(Transform parent)
    {
        // Starts inactive; BuildHardpointScreen builds the only screen that starts visible.
        GameObject screen = Screen(parent, "UpgradeScreen", false);
        screen.AddComponent<UpgradeColourManager>();
        UpgradeHolder[] upgrades = ShipController.control.systemUpgrades;
        foreach (UpgradeHolder upgrade in upgrades)
        {
            // First pass: one clickable UpgradePoint per system upgrade, named from its type and
            // level. Each point's click calls LoadPanel.
            UpgradePoint point = Kit.Add<UpgradePoint>(upgrade.upgradeType + " " + upgrade.level, screen.transform, p =>
            {
                p.upgrade = upgrade.upgradeType;
                p.level = upgrade.level;
            });
            Button button = point.gameObject.AddComponent<Button>();
            button.targetGraphic = point.gameObject.AddComponent<Image>();
            button.onClick.AddListener(point.LoadPanel);
            UpgradePoints.Add(point);
        }
        // Second pass, run only after every point exists: one UpgradeLine per prerequisite. For
        // example, if upgrade B at level 2 requires A at level 1, the line is named "A 1 - B 2"
        // and runs from A 1 to B 2.
        foreach (UpgradeHolder upgrade in upgrades)
        {
            foreach (UpgradeItem prerequisite in upgrade.prerequisites)
            {
                Kit.Add<UpgradeLine>(prerequisite.upgradeItem + " " + prerequisite.level + " - " + upgrade.upgradeType + " " + upgrade.level, screen.transform, l =>
                {
                    l.fromUpgrade = prerequisite.upgradeItem;
                    l.fromLevel = prerequisite.level;
                    l.toUpgrade = upgrade.upgradeType;
                    l.toLevel = upgrade.level;
                });
            }
        }
        return screen;
    }

    static GameObject BuildHardpointScreen(Transform parent, MothershipGUI gui)
    {
        // the screen the hub opens on (MothershipGUI.PrimeButtons selects the turret button)
        GameObject screen = Screen(parent, "HardpointScreen", true);
        foreach (HardpointData data in ShipController.control.hardPoints)
        {
            // One clickable point per ShipController hardpoint, keyed by its location, which
            // HardpointPoint() looks up.
            HardpointPoint point = Kit.Add<HardpointPoint>(data.hardpointtag, screen.transform, p =>
            {
                p.location = data.location;
                // level pips 1 to 3 (index 0 is the point's frame)
                p.levelIcons = new GameObject[4];
                for (int i = 0; i < p.levelIcons.Length; i++)
                {
                    p.levelIcons[i] = Kit.Child(p.transform, "Level" + i, i == 0);
                    p.levelIcons[i].AddComponent<Image>();
                }
            });
            Button button = point.gameObject.AddComponent<Button>();
            button.targetGraphic = point.gameObject.AddComponent<Image>();
            button.onClick.AddListener(point.LoadPanel);
            HardpointPoints.Add(point);
        }
        // One subsystem point per value of the SubSystemLocation enum. Availability is shown as
        // full white versus white at 30% alpha.
        foreach (SubSystemLocation location in Enum.GetValues(typeof(SubSystemLocation)))
        {
            SubSystemPoint point = Kit.Add<SubSystemPoint>("SubSystem " + location, screen.transform, p =>
            {
                p.location = location;
                p.SSavailableColor = Color.white;
                p.SSNotAvailableColor = new Color(1f, 1f, 1f, 0.3f);
            });
            Button button = point.gameObject.AddComponent<Button>();
            button.targetGraphic = point.gameObject.AddComponent<Image>();
            button.onClick.AddListener(point.EditSubSystem);
            SubSystemPoints.Add(point);
        }
        LoadoutButton = Button(screen.transform, "LoadoutButton", gui.OpenPanelLoadout);
        return screen;
    }

    static GameObject BuildMapScreen(Transform parent)
    {
        GameObject screen = Screen(parent, "MapScreen", false);
        // Holds the tag of the last story-mode level seen, so that each destination is unlocked by
        // the one before it.
        string previous = null;
        foreach (LevelData level in ShipController.control.levelData)
        {
            // Non-story levels are skipped, and they do not break the chain. For story levels A, C
            // and D with a non-story level B between them, C is unlocked by A, D is unlocked by C,
            // and the lines drawn are "A - C" and "C - D".
            if (!level.storyModeLevel)
                continue;
            DestinationPoint point = Kit.Add<DestinationPoint>(level.leveltag, screen.transform, p =>
            {
                p.levelName = level.leveltag;
                // The first story level has an empty unlock list rather than null.
                p.unlockLevelNames = previous != null ? new[] { previous } : new string[0];
            });
            Button button = point.gameObject.AddComponent<Button>();
            button.targetGraphic = point.gameObject.AddComponent<Image>();
            button.onClick.AddListener(point.Clicked);
            DestinationPoints.Add(point);
            if (previous != null)
            {
                // Copies previous into a local so the TravelLine lambda holds this iteration's
                // value, because previous is reassigned at the end of the loop.
                string from = previous;
                Kit.Add<TravelLine>(from + " - " + level.leveltag, screen.transform, l =>
                {
                    l.beginningLevel = from;
                    l.endLevel = level.leveltag;
                });
            }
            previous = level.leveltag;
        }
        return screen;
    }

    static GameObject BuildLootboxScreen(Transform parent)
    {
        // the screen is the lootbox GUI (MothershipGUI.OpenLootboxes finds it there), as the main menu has it
        Lootbox = Kit.Add<LootboxGUI>("LootboxScreen", parent, MainMenuScene.SetupLootbox);
        Lootbox.gameObject.SetActive(false);
        return Lootbox.gameObject;
    }

    static GameObject BuildCustomizeScreen(Transform parent)
    {
        GameObject screen = Screen(parent, "CustomizeScreen", false);
        Cosmetics = screen.AddComponent<CosmeticGUI>();
        Transform t = screen.transform;
        Cosmetics.cosmeticList = Kit.Child(t, "CosmeticList");
        Cosmetics.cosmeticList.AddComponent<RectTransform>();
        // The list-item prefab gets a Button with its own Image and a ButtonCall that names the
        // method "Clicked".
        Cosmetics.cosmeticListItemPrefab = Kit.Prefab<CosmeticGUIItem>("CosmeticGUIItem", i =>
        {
            Button button = i.gameObject.AddComponent<Button>();
            button.targetGraphic = i.gameObject.AddComponent<Image>();
            i.gameObject.AddComponent<ButtonCall>().method = "Clicked";
        }).gameObject;
        // Each of these six tabs switches the list to one CosmeticType. The GUI keeps each tab's
        // Image.
        Cosmetics.cosmeticButtonInventory = Button(t, "InventoryButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.Inventory)).image;
        Cosmetics.cosmeticButtonAntennas = Button(t, "AntennasButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.Antenna)).image;
        Cosmetics.cosmeticButtonSkins = Button(t, "SkinsButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.Skin)).image;
        Cosmetics.cosmeticButtonTrails = Button(t, "TrailsButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.RocketTrail)).image;
        Cosmetics.cosmeticButtonToppers = Button(t, "ToppersButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.Topper)).image;
        Cosmetics.cosmeticButtonProjectiles = Button(t, "ProjectilesButton", () => Cosmetics.SwapCosmeticPanels(CosmeticType.Projectile)).image;
        Cosmetics.cosmeticListBaseAnimationTime = 0.1f;
        Kit.Fill(Cosmetics);

        // Binds the preview panel's four buttons (buy with RU, buy through the store, equip
        // toggle, reclaim) to the matching panel methods.
        CosmeticPreview = Kit.Add<CosmeticPreviewPanel>("CosmeticPreviewPanel", t, p =>
        {
            p.cosmeticGUI = Cosmetics;
            p.buyUsingRUButton.onClick.AddListener(p.BuyUsingRU);
            p.buyUsingStoreButton.onClick.AddListener(p.BuyUsingStore);
            p.equipButton.onClick.AddListener(p.ToggleEquipped);
            p.reclaimButton.onClick.AddListener(p.Reclaim);
        });
        return screen;
    }

    // the panels the hub opens over its screens, all in its panel window
    static void BuildPanels(Transform parent, MothershipGUI gui)
    {
        // The window starts hidden. Every panel added under it below is also created inactive by
        // Panel.
        GameObject window = Screen(parent, "PanelWindow", false);
        gui.panelWindow = window;
        Transform t = window.transform;

        // The warp panel's buttons are wired here, along with the default strings it shows for
        // each warp state. The wipe button is created under the panel's wipeProgression object.
        WarpPanel = Panel<WarpLocationPanel>("WarpLocationPanel", t, p =>
        {
            p.warpButton.onClick.AddListener(p.WarpNow);
            p.cancelButton.onClick.AddListener(p.Cancel);
            Button(p.wipeProgression.transform, "WipeButton", p.WipeProgression);
            p.defaultCanWarpText = "WARP";
            p.defaultWarpPurchaseText = "PURCHASE WARP";
            p.defaultWarplocked = "LOCKED";
            p.defaultAlreadyHereText = "YOU ARE HERE";
        });
        gui.panelWarpLocation = WarpPanel.gameObject;

        // Reclaim does not sell straight away: it opens the sale confirmation, whose three buttons
        // are kept in the static fields declared above.
        HardpointInfo = Panel<HardpointInfo>("HardpointInfoPanel", t, p =>
        {
            p.upgradeButton.onClick.AddListener(p.UpgradeWeapon);
            p.reclaimButton.onClick.AddListener(p.OpenWeaponSaleConfirmation);
            Button(p.fcOption.transform, "FireGroupButton", p.SetFiregroup);
            Button(p.transform, "RemoveButton", p.RemoveWeapon);
            Button(p.transform, "CancelButton", p.Cancel);
            SellButton = Button(p.weaponSaleConfirmation.transform, "SellButton", p.SellWeapon);
            StoreWeaponButton = Button(p.weaponSaleConfirmation.transform, "StoreButton", p.StoreWeapon);
            CancelSaleButton = Button(p.weaponSaleConfirmation.transform, "CancelButton", p.CloseWeaponSaleConfirmation);
            p.upgradeText = "UPGRADE";
            p.notAvailableText = "UNAVAILABLE";
            p.notAvailableSubText = "Research required";
        });
        gui.panelHardpointInfo = HardpointInfo.gameObject;

        // The panel named "HardpointSelectPanel" holds WeaponSelect. Its cancel button goes
        // through MothershipGUI.instance, the GUI's own static reference, rather than through the
        // local gui.
        WeaponSelect = Panel<WeaponSelect>("HardpointSelectPanel", t, p =>
        {
            // a stored weapon's tab: its button calls InventoryTab.Activate
            p.tabTemplate = Kit.Prefab<InventoryTab>("InventoryTab", tab =>
            {
                tab.button = tab.gameObject.AddComponent<Button>();
                tab.button.targetGraphic = tab.gameObject.AddComponent<Image>();
                tab.gameObject.AddComponent<ButtonCall>().method = "Activate";
            });
            Button(p.transform, "CancelButton", () => MothershipGUI.instance.ClosePanel());
        });
        gui.panelHardpointSelect = WeaponSelect.gameObject;

        SubSystemSelect = Panel<SubSystemSelect>("SubsystemSelectPanel", t, p =>
        {
            p.selectButton.onClick.AddListener(p.SelectSubSystem);
            p.selectedSubSystem = Color.white;
            p.unselectedSubSystem = Color.gray;
            p.lockedColor = Color.gray;
            p.unlockedColor = Color.green;
            p.availableText = "INSTALL";
            p.unAvailableInUseText = "IN USE";
            p.unAvailableLockedText = "LOCKED";
            p.subSystemLockedText = "Research this subsystem first.";
            p.subSystemLocationPreText = "Location:";
            // One tab per SubSystemType except Nothing. Each tab knows its type and its select
            // panel, and its button uses the tab's own buttonImage as its graphic.
            foreach (SubSystemType type in Enum.GetValues(typeof(SubSystemType)))
            {
                if (type == SubSystemType.Nothing)
                    continue;
                SubSystemTab tab = Kit.Add<SubSystemTab>(type.ToString(), p.transform, b =>
                {
                    b.systemType = type;
                    b.sss = p;
                });
                Button button = tab.gameObject.AddComponent<Button>();
                button.targetGraphic = tab.buttonImage;
                button.onClick.AddListener(tab.SelectType);
            }
        });
        gui.panelSubsystemSelect = SubSystemSelect.gameObject;

        SubSystemInfo = Panel<SubSystemInfo>("SubsystemInfoPanel", t, p =>
        {
            p.upgradeButton.onClick.AddListener(p.UpgradeSubSystem);
            Button(p.transform, "RemoveButton", p.RemoveSubSystem);
            Button(p.transform, "CancelButton", () => MothershipGUI.instance.ClosePanel());
            p.positionPreText = "Location:";
            p.UpgradeAvailableText = "UPGRADE";
            p.noUpgradeAvailableText = "FULLY UPGRADED";
        });
        gui.panelSubsystemInfo = SubSystemInfo.gameObject;

        Research = Panel<ResearchItem>("ResearchItemPanel", t, p =>
        {
            p.researchButton.onClick.AddListener(p.PurchaseUpgrade);
            Button(p.gotoHardpointEditorScreen.transform, "HardpointsButton", () => MothershipGUI.instance.OpenHardpoints());
            Button(p.transform, "CancelButton", () => MothershipGUI.instance.ClosePanel());
            p.canPurchaseText = "RESEARCH";
            p.purchasedText = "RESEARCHED";
            p.lockedText = "LOCKED";
            p.lockedSubText = "Research the requirements first.";
            p.cannotAffordText = "NOT ENOUGH RU";
            p.noRequirements = "None";
            p.availableColor = Color.green;
            p.notAvailableColor = Color.gray;
            p.storeColor = Color.yellow;
        });
        gui.panelResearchItem = Research.gameObject;

        // the purchase messages show over any screen (the customize screen's too), not only in the panel window
        gui.panelCannotAfford = Screen(parent, "CannotAffordPanel", false);
        Button(gui.panelCannotAfford.transform, "CloseButton", gui.CloseCannotAffordPanel);
        Button(gui.panelCannotAfford.transform, "StoreButton", gui.OpenStore);
        gui.panelPurchaseSuccessful = Screen(parent, "PurchaseSuccessfulPanel", false);
        Button(gui.panelPurchaseSuccessful.transform, "CloseButton", gui.ClosePurchaseSuccessfulPanel);

        // the loadouts: each sub panel finds the others through its grandparent, the loadout panel
        gui.panelLoadout = Screen(t, "LoadoutPanel", false);
        gui.panelLoadout.AddComponent<Animator>();
        GameObject loadouts = Kit.Child(gui.panelLoadout.transform, "Loadouts");
        // One sub panel per entry in GameData.ArsenalLoadouts, named from 1 ("Loadout1",
        // "Loadout2", and so on) while loadoutIndex keeps the 0-based index.
        for (int i = 0; i < GameData.ArsenalLoadouts.Length; i++)
        {
            // A C# for loop shares one variable i across all iterations, so the lambda captures
            // this copy. That way a setup run later still sees its own index.
            int index = i;
            Kit.Add<LoadoutSubPanel>("Loadout" + (i + 1), loadouts.transform, p =>
            {
                p.loadoutIndex = index;
                p.headerMessageIcon.AddComponent<Image>();
                Button(p.saveButton.transform, "Button", p.Save);
                Button(p.loadButton.transform, "Button", p.Load);
                // Overwrite calls the same Save as the save button. Both no-RU buy buttons also
                // share one handler.
                Button(p.overwriteButton.transform, "Button", p.Save);
                Button(p.BuyWeapon.transform, "Button", p.BuyWeaponry);
                Button(p.BuyWeaponNoRU.transform, "Button", p.BuySomethingButThePlayerHasNoMoneyBecauseTheyAreADingDong);
                Button(p.BuySystem.transform, "Button", p.BuySystems);
                Button(p.BuySystemNoRU.transform, "Button", p.BuySomethingButThePlayerHasNoMoneyBecauseTheyAreADingDong);
                // its close button's persistent call switches the popup off (the panel has no method for it)
                Button(p.insufficientFundsPopup.transform, "CloseButton", () => p.insufficientFundsPopup.SetActive(false));
            });
        }
        Button(gui.panelLoadout.transform, "CancelButton", () => MothershipGUI.instance.ClosePanel());

        // Built with no setup and no wiring beyond Panel's components, and it starts hidden like
        // the others.
        gui.panelMissingLoadout = Panel<LoadOutMissingWeaponPanel>("MissingLoadoutPanel", t).gameObject;
    }

    // the store: a screen of its own (PurchaseGUI.disableMe switches off its root)
    static GameObject BuildStore()
    {
        // The store has its own canvas, separate from the hub's. The root is returned inactive, so
        // the store stays hidden until it is opened.
        GameObject root = new GameObject("StoreCanvas");
        root.SetActive(false);
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        Store = Kit.Add<PurchaseGUI>("PurchaseGUI", root.transform, g =>
        {
            g.gameObject.AddComponent<Animator>();
            // The confirmed and failed popups both get the store's popupBG as their background.
            LootboxGUIPopupPurchaseConfirmedBox confirmed = Panel<LootboxGUIPopupPurchaseConfirmedBox>("PurchaseConfirmedPanel", g.transform, c => c.popupBG = g.popupBG);
            confirmed.confirmButton.onClick.AddListener(confirmed.Close);
            g.purchaseConfirmedPanel = confirmed.gameObject;
            LootboxGenericClose failed = Panel<LootboxGenericClose>("PurchaseFailedPanel", g.transform, c => c.popupBG = g.popupBG);
            Button(failed.transform, "CloseButton", failed.Close);
            g.purchaseFailedPanel = failed.gameObject;
            Button(g.transform, "CloseButton", g.Close);
            // Without a PurchaseHandler the store keeps its popups and close button but gets no
            // product buttons, and StoreButtons stays empty.
            if (PurchaseHandler.instance == null)
                return;
            foreach (PurchaseData product in PurchaseHandler.instance.products)
            {
                // One button per product, keyed by its ID. isNanocoreItem is set when the ID
                // contains "nanocore", and isRuAmount when it starts with the RU-pack prefix.
                LootboxGUIPurchaseButton button = Kit.Add<LootboxGUIPurchaseButton>(product.ID, g.transform, b =>
                {
                    b.SKU = product.ID;
                    b.isNanocoreItem = product.ID.Contains("nanocore");
                    b.isRuAmount = product.ID.StartsWith("starlost.ru.pack");
                    b.purchaseButton.onClick.AddListener(b.OnPress);
                });
                StoreButtons.Add(button);
            }
        });
        return root;
    }

    // the little scene of the customize screen: the preview ship on its turntable, shown only while it is open
    static void BuildPreviewScene()
    {
        GameObject root = new GameObject("CosmeticPreviewScene");
        root.SetActive(false);
        // The preview root sits 100 units below the origin, with its own camera, so the turntable
        // is kept apart from the hangar around the origin.
        root.transform.position = new Vector3(0f, -100f, 0f);
        CosmeticPreviewScene preview = root.AddComponent<CosmeticPreviewScene>();
        GameObject camera = Kit.Child(root.transform, "PreviewCamera");
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0f, 3f, -8f);
        preview.previewCamera = camera.transform;
        GameObject point = Kit.Child(root.transform, "WholeShip");
        point.transform.localPosition = new Vector3(0f, 3f, -8f);
        // There is only one camera point, for CosmeticType.Nothing, placed where the preview
        // camera already sits (0, 3, -8 locally), so the view of the whole ship starts where the
        // camera is.
        preview.cameraPoints = new[] { new CosmeticPreviewScene.CameraPoint { cosmeticType = CosmeticType.Nothing, point = point.transform } };
        CosmeticBoatHolder holder = Kit.Add<CosmeticBoatHolder>("BoatHolder", root.transform);
        // As with the hangar ship, the preview ship is built inactive and activated only after its
        // loader is filled. previewManager marks this loader as the preview's own.
        GameObject ship = Kit.Child(holder.transform, "PreviewShip");
        ship.SetActive(false);
        BaseEngineTrail trail = Kit.Add<BaseEngineTrail>("DefaultTrail", ship.transform);
        CosmeticLoader loader = ship.AddComponent<CosmeticLoader>();
        loader.previewManager = true;
        loader.defaultTrail = trail.gameObject;
        CosmeticPoints(loader);
        Kit.Fill(loader);
        ship.SetActive(true);
        // Iterating a Transform yields its direct children only, so this switches off the camera,
        // the camera point and the boat holder. The root is then activated with all its children
        // off, and the preview camera renders nothing until the preview is shown.
        foreach (Transform child in root.transform)
            child.gameObject.SetActive(false);
        root.SetActive(true);
    }

    // ---- the GUI's picture tables ----

    static void FillIconData(MothershipGUI gui)
    {
        List<FiringArcData> arcs = new List<FiringArcData>();
        // One firing-arc entry per HardpointLocation value.
        foreach (HardpointLocation location in Enum.GetValues(typeof(HardpointLocation)))
            arcs.Add(new FiringArcData { location = location });
        gui.firingArcPictures = arcs.ToArray();

        List<WeaponIconData> weapons = new List<WeaponIconData>();
        foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
        {
            WeaponUpgradeHolder data = ShipController.control.GetWeaponUpgradeData(type);
            // Icon level is 0 for Nothing, the ship's weaponLevel when ShipController has upgrade
            // data for the type, and 1 otherwise.
            weapons.Add(new WeaponIconData { weaponType = type, level = type == WeaponType.Nothing ? 0 : data != null ? data.weaponLevel : 1 });
        }
        gui.weaponIconPictures = weapons.ToArray();

        List<SubSystemDataIconData> subsystems = new List<SubSystemDataIconData>();
        foreach (SubSystemType type in Enum.GetValues(typeof(SubSystemType)))
            subsystems.Add(new SubSystemDataIconData { type = type });
        gui.SubsystemIconPictures = subsystems.ToArray();

        string[] locationNames = { "FORE", "PORT", "STARBOARD", "AFT" };
        List<SubSystemLocationIconData> locations = new List<SubSystemLocationIconData>();
        foreach (SubSystemLocation location in Enum.GetValues(typeof(SubSystemLocation)))
            locations.Add(new SubSystemLocationIconData { location = location, locationName = locationNames[(int)location % locationNames.Length] });
        gui.SubSystemLocationIconPictures = locations.ToArray();

        List<SystemUpgradeIconData> upgrades = new List<SystemUpgradeIconData>();
        // One icon entry per system upgrade, in the same order BuildUpgradeScreen uses.
        foreach (UpgradeHolder upgrade in ShipController.control.systemUpgrades)
            upgrades.Add(new SystemUpgradeIconData { type = upgrade.upgradeType, level = upgrade.level });
        gui.UpgradeIconPictures = upgrades.ToArray();

        List<string> levels = new List<string>();
        // Uses the same story-mode filter and order as BuildMapScreen, so levelOrder matches the
        // chain of destinations on the map.
        foreach (LevelData level in ShipController.control.levelData)
            if (level.storyModeLevel)
                levels.Add(level.leveltag);
        gui.levelOrder = levels.ToArray();
    }

    // ---- building blocks ----

    static GameObject Screen(Transform parent, string name, bool active)
    {
        // The active flag is passed straight through to Kit.Child. The CanvasGroup on the screen
        // can fade or block the whole screen at once.
        GameObject screen = Kit.Child(parent, name, active);
        screen.AddComponent<RectTransform>();
        screen.AddComponent<CanvasGroup>();
        return screen;
    }

    /// <summary>A panel with its script, switched off until the hub opens it; it leaves with its "Exit" animation.</summary>
    static T Panel<T>(string name, Transform parent, Action<T> setup = null) where T : Component
    {
        // The setup runs inside Kit.Add, after the RectTransform, Animator and CanvasGroup are
        // added, so it can rely on them. The panel is switched off only after setup returns.
        T panel = Kit.Add<T>(name, parent, p =>
        {
            p.gameObject.AddComponent<RectTransform>();
            p.gameObject.AddComponent<Animator>();
            p.gameObject.AddComponent<CanvasGroup>();
            setup?.Invoke(p);
        });
        panel.gameObject.SetActive(false);
        return panel;
    }

    static Button Button(Transform parent, string name, UnityAction onClick)
    {
        // Every button built here gets its own Image as its target graphic. A null onClick leaves
        // the button with no listener, without failing.
        GameObject go = Kit.Child(parent, name);
        go.AddComponent<RectTransform>();
        Image image = go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.targetGraphic = image;
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// This overload also hands the button back through out, so a caller can fill a static field
    /// and a GUI field in one call.
    /// </summary>
    static Button Button(Transform parent, string name, UnityAction onClick, out Button button)
    {
        button = Button(parent, name, onClick);
        return button;
    }

    /// <summary>
    /// This variant stores the button's GameObject instead, for GUI fields that hold objects.
    /// </summary>
    static Button Button(Transform parent, string name, UnityAction onClick, out GameObject field)
    {
        Button button = Button(parent, name, onClick);
        field = button.gameObject;
        return button;
    }

    // a button's graphic is its own Image, as the UI makes buttons
    static void ButtonImages(GameObject root)
    {
        // Passing true includes inactive children, so buttons on hidden panels are covered. An
        // existing Image on the button's object is reused before a new one is added.
        foreach (Button button in root.GetComponentsInChildren<Button>(true))
        {
            if (button.targetGraphic != null)
                continue;
            Image image = button.GetComponent<Image>();
            button.targetGraphic = image != null ? image : button.gameObject.AddComponent<Image>();
        }
    }
}

/// <summary>The loading scene: starts the current level (ShipController.NewGame loads its scene).</summary>
public class LevelLoader : MonoBehaviour
{
    void Start()
    {
        ShipController ship = ShipController.control;
        // The coroutine is started on the ShipController, not on this loader, so it keeps running
        // after this scene's objects are destroyed when NewGame loads the level.
        ship.StartCoroutine(ship.NewGame(ship.GetCurrentLevel()));
    }
}
