// The level's HUD controls and screens that the game's scripts look for, and the level's debug tools.
//
// The HUD: the fire group button (GuiController.firegroupButton: shown when a fitted turret is in the fire group; a tap
// holds the group's fire or lets it go, FiregroupButton.Activate), the on-screen joystick MovementControl steers by
// in the joystick scheme, the death screen's way back to the mothership (ShipController.ReturnToMenu(false)) and its
// nanocore shop (DeathShopGUI, buying through DeathScreenGUI.BuyNanocore), the pause menu's resume button, the award
// notices (LootboxAwardGUIEnabler); in a development build only (Debug.isDebugBuild), the licence readout (DebugLicense)
// and the debug button that adds 50,000 RU to the level's collected resources.
//
// The debug tools, in a development build only (src/60_Assembly-CSharp-firstpass and the loadout swap), on keys the
// game's own controls leave free (they use Escape, Space, 1-4, the arrows and WASD): F1 hides and shows the HUD
// (HudTurnOn; hiding it also turns on the resource field, SpawnSomeResources), F2 launches the scout wave
// (WaveLauncher), F3 swaps the ship's loadout (WeaponSwapInGame). SlowMoController (0-9) and CameraPullUp (Space)
// have their keys in their code. FPSCounter.
using CnControls;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

public static partial class LevelScene
{
    /// <summary>The HUD's fire group button (GuiController.firegroupButton).</summary>
    public static FiregroupButton FiregroupButton;
    /// <summary>The on-screen joystick (the joystick control scheme).</summary>
    public static SimpleJoystick Joystick;
    /// <summary>The death screen's button back to the mothership.</summary>
    public static Button DeathReturnButton;
    /// <summary>The nanocore shop's buttons: one core, five cores, close.</summary>
    public static Button BuyOneNanocoreButton, BuyFiveNanocoresButton, CloseNanocoreShopButton;
    /// <summary>The pause menu's resume button.</summary>
    public static Button ResumeButton;
    /// <summary>The HUD's debug button: 50,000 RU more collected in this level.</summary>
    public static Button AddFiftyThousandButton;
    public static LootboxAwardGUIEnabler AwardNotices;
    public static DebugLicense LicenceReadout;

    public const KeyCode HudKey = KeyCode.F1, WaveKey = KeyCode.F2, WeaponSwapKey = KeyCode.F3;

    static void BuildHudControls(GuiController g)
    {
        FiregroupButton = Add<FiregroupButton>("FiregroupButton", g.transform, f =>
        {
            f.gameObject.AddComponent<RectTransform>();
            f.gameObject.AddComponent<Button>().targetGraphic = f.buttonImage;
            f.gameObject.AddComponent<ButtonCall>().method = "Activate";
            f.colorOn = Color.white;
            f.colorOff = Color.gray;
            f.spinner.SetActive(true);
        });
        g.firegroupButton = new[] { FiregroupButton.gameObject };

        Joystick = Add<SimpleJoystick>("Joystick", g.transform, j => j.gameObject.AddComponent<RectTransform>());

        DeathScreenGUI screen = g.DeathScreenGO.GetComponent<DeathScreenGUI>();
        DeathReturnButton = StartupScene.Button(screen.transform, "ReturnToBaseButton", () => ShipController.control.ReturnToMenu(false));
        GameObject shop = screen.nanocoreShopPopup;
        Kit.Fill(shop.AddComponent<DeathShopGUI>());
        BuyOneNanocoreButton = StartupScene.Button(shop.transform, "BuyOneButton", () => screen.BuyNanocore("onenanocore"));
        BuyFiveNanocoresButton = StartupScene.Button(shop.transform, "BuyFiveButton", () => screen.BuyNanocore("fivenanocores"));
        CloseNanocoreShopButton = StartupScene.Button(shop.transform, "CloseButton", screen.CloseNanocoreShopPopup);

        ResumeButton = StartupScene.Button(PauseMenu.pause.pauseMenu.transform, "ResumeButton", PauseMenu.pause.ResumeGame);

        AwardNotices = Add<LootboxAwardGUIEnabler>("AwardNotices", g.transform, a =>
        {
            a.statisticText.text = "<statistic>";
            a.pointsEarnedText.text = "+<points> points";
            a.boostPointsText.text = "Watch a video: +<points> points";
            a.cosmeticText.text = "*type* acquired: *name*";
        });
        ExitClips(screen, AwardNotices);

        if (!Debug.isDebugBuild) return;
        LicenceReadout = Add<DebugLicense>("DebugLicense", g.transform);
        AddFiftyThousandButton = StartupScene.Button(g.transform, "AddFiftyThousandButton", g.AddFiftyThousandResourcesToLevelController);
    }

    static void BuildDebugTools()
    {
        Transform tools = new GameObject("DebugTools").transform;
        CameraFollow follow = Object.FindObjectOfType<CameraFollow>();
        MoveTowards engine = Ship.GetComponent<MoveTowards>();

        Add<FPSCounter>("FPSCounter", tools);
        Add<SlowMoController>("SlowMoController", tools);
        Add<CameraPullUp>("CameraPullUp", tools, p =>
        {
            p.theCam = follow.GetComponentInChildren<Camera>().gameObject;
            p.hud = Hud.gameObject;
            p.camFollowScript = follow;
        });
        Add<WaveLauncher>("WaveLauncher", tools, w => w.waveControl = new[] { new WaveToBeLaunched { waveIndex = 0, keyCodeRef = WaveKey } });

        // the HUD shown is the game's state; with it hidden the ship may fly a path (off here) over a field of resources
        GameObject field = Kit.Child(tools, "ResourceField", false);
        field.AddComponent<SpawnSomeResources>().resource = (GameObject)Resources.Load("Resource/" + ResourceType.iron, typeof(GameObject));
        AIPath path = Ship.AddComponent<AIPath>();
        path.enabled = false;
        WaypointMovement waypoints = Ship.AddComponent<WaypointMovement>();
        waypoints.enabled = false;
        Add<HudTurnOn>("HudTurnOn", tools, h =>
        {
            h.hudKey = HudKey;
            h.isOn = true;
            h.listToTurnOn = new[] { Hud.gameObject };
            h.listToTurnOff = new[] { field };
            h.playerPathing = path;
            h.playerWaypoints = waypoints;
            h.playerMoving = engine;
            h.cameraFollow = follow;
        });

        // the start's loadout, and one with a missile launcher in place of the pulse laser
        LoadoutManager loadouts = Add<LoadoutManager>("LoadoutManager", tools, l =>
        {
            l.inGameSwitch = true;
            l.loadouts = new[]
            {
                new Loadout { loadoutitems = new[] { WeaponType.Laser1, WeaponType.MiningLaser1, WeaponType.TractorBeam1 } },
                new Loadout { loadoutitems = new[] { WeaponType.Missile1, WeaponType.MiningLaser1, WeaponType.TractorBeam1 } },
            };
        });
        Add<WeaponSwapInGame>("WeaponSwapInGame", tools, w =>
        {
            w.weaponSwap = WeaponSwapKey;
            w.startingLoadOut = 1;
            w.loadoutManager = loadouts;
            w.shipAnimator = engine.BoatAnimator;
            w.jiggleTrigger = "Jiggle";
        });
    }
}
