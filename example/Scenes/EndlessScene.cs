// The endless run (job 13). Endless plays on a story level's scene (GameData: the "endless" level's resource is "Level1"):
// when that scene loads with ShipController.customLevel "endless", the endless level's own objects are added to it, as
// the endless level holds them beyond the story level's: the endless screens (EndlessGUIController: the wave screen
// before each wave, the death screen, the cash-out screen, the last-seconds timer), the HUD's timer and the arrows that
// point at the wave's last enemies, and the asteroid spawner that refills the belt after each wave. The level is the
// endless level (LevelController.levelTag "endless": no story of its own, so the story level's flag watchers switch
// themselves off) and the story's waiting scout is not there.
//
// The run, as the game runs it: LevelController starts it (EndlessController.StartEndless) once EndlessGUIController is
// up; the wave screen shows the next wave while its enemies spawn; its start button (StartWaveButton) lets time run.
// Destroying the wave ends it (the wave screen again, with its reward); running out of time or dying opens the death
// screen (retry, respawn with a nanocore, or cash out). Back out and continue return to the main menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class EndlessScene
{
    public const string MainMenuSceneName = "MainMenu3";

    public static EndlessGUIController Gui;
    /// <summary>The wave screen's buttons: start the wave, cash out (after a wave), back out (before the first).</summary>
    public static Button StartWaveButton, CashOutButton, BackOutButton;
    /// <summary>The death screen's buttons: try the wave again, respawn with a nanocore, cash out.</summary>
    public static Button RetryButton, RespawnButton, DeathCashOutButton;
    /// <summary>The cash-out screen's button back to the main menu.</summary>
    public static Button ContinueButton;
    public static AsteroidSpawner AsteroidSpawner;
    public static Arrow[] Arrows = new Arrow[0];

    static GameObject asteroidPrefab;

    public static void Register()
    {
        asteroidPrefab = null;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != LevelScene.SceneName || ShipController.control == null || ShipController.control.customLevel != GameData.EndlessTag)
            return;
        StoryLevelAsMode(GameData.EndlessTag);
        Build();
    }

    /// <summary>The story level's scene as a mode's level: the level is the mode's (its LevelController tag has no story,
    /// so the flag watchers switch themselves off when they start), the story's waiting scout, music and objectives are taken
    /// out, and the HUD shows its timer (the modes count time down on it).</summary>
    public static void StoryLevelAsMode(string levelTag)
    {
        LevelController.levelcontroller.levelTag = levelTag;
        CombatController.combatcontroller.objectives = new Objective[0];
        if (LevelScene.Enemy != null)
            Object.DestroyImmediate(LevelScene.Enemy.transform.parent.gameObject);
        if (LevelScene.Music != null)
            Object.DestroyImmediate(LevelScene.Music);
        GuiController hud = LevelScene.Hud;
        if (hud.timerBaseGO.Length == 0)
        {
            GameObject timer = Kit.Child(hud.transform, "Timer", false);
            timer.AddComponent<RectTransform>();
            hud.timerTitle.transform.SetParent(timer.transform, false);
            hud.timerText.transform.SetParent(timer.transform, false);
            hud.timerBaseGO = new[] { timer };
        }
    }

    static void Build()
    {
        LevelController level = LevelController.levelcontroller;
        // the belt is refilled after each wave; what the rocks pay is the endless's (CreateAsteroids), whatever their distance
        level.asteroids = new[] { new LevelAsteroid { asteroidPrefab = AsteroidPrefab() } };
        level.minimumDistanceResourceMultiplier = 1f;
        level.maximumDistanceResourceMultiplier = 1f;
        AsteroidSpawner = Kit.Add<AsteroidSpawner>("AsteroidSpawner");
        BuildEnemies();

        // the HUD's arrows, on the ship: each points at one of the wave's last enemies
        List<Arrow> arrows = new List<Arrow>();
        for (int i = 0; i < 4; i++)
        {
            arrows.Add(Kit.Add<Arrow>("EnemyArrow" + (i + 1), LevelScene.Ship.transform, a =>
            {
                a.gameObject.AddComponent<Animator>();
                StartupScene.Unset(ref a.target);
                a.radiusInside = 12f;
                a.radiusOutside = 500f;
                a.rotateSpeed = 360f;
            }));
        }
        Arrows = arrows.ToArray();

        GameObject canvas = new GameObject("EndlessCanvas", typeof(RectTransform), typeof(Canvas));
        Gui = Kit.Add<EndlessGUIController>("EndlessGUI", canvas.transform, SetupGui);
        ExitClips(Gui);
    }

    static void SetupGui(EndlessGUIController g)
    {
        // the wave screen: the next wave's reward, time and enemies; the start button lets time run
        Transform wave = g.waveScreen.transform;
        Kit.Parent(wave, g.wsTitle, g.wsPBWaves, g.wsPBRU, g.wsPBLB, g.wsScoreBadge, g.wsScoreTitle, g.wsScoreDesc, g.wsWaveRewardRU,
            g.wsWaveRewardRoids, g.wsWaveRewardTotal, g.wsCurrentReward, g.wsNextWaveNumber, g.wsNextWaveRU, g.wsNextWaveLB,
            g.wsNextWaveTime, g.wsNextWaveListScroller);
        Kit.Parent(wave, g.wsStartEndlessInfo, g.wsEndWaveInfo, g.wsCashOutButton, g.wsBackOutButton, g.wsCurrentRewardContainer,
            g.wsNextWaveList, g.wsLoadingAnimation);
        Show(g.wsNextWaveList);
        g.wsCurrentReward.transform.SetParent(g.wsCurrentRewardContainer.transform, false);
        g.wsScoreDesc.text = "*p*% of the wave's time: *wavescore* points (total *totalscore*)";
        g.wsCurrentReward.text = "Reward so far: *ruamount* RU and *lbamount* points";
        g.wsNextWaveListItem = Kit.Prefab<EndlessWaveGUIItem>("EndlessWaveGUIItem", item =>
        {
            item.neutralColour = Color.white;
            item.under100Colour = Color.green;
            item.over100Colour = Color.yellow;
            item.over500Colour = new Color(1f, 0.6f, 0f);
            item.over1000Colour = Color.red;
            item.over3000Colour = new Color(0.7f, 0f, 0f);
            item.over6000Colour = new Color(0.5f, 0f, 0.5f);
        }).gameObject;
        StartWaveButton = StartupScene.Button(wave, "StartWaveButton", g.StartWave);
        CashOutButton = Kit.Press(g.wsCashOutButton, g.CashOutFromWaveStart);
        BackOutButton = Kit.Press(g.wsBackOutButton, ReturnToMenu);

        // the death screen: the wave failed (time out or the ship lost)
        Transform death = g.deathScreen.transform;
        Kit.Parent(death, g.dsTitle, g.dsScore, g.dsCurrentRewardRU, g.dsCurrentRewardLB, g.dsThisWaveRewardRU, g.dsThisWaveRewardLB,
            g.dsNextWaveRewardRU, g.dsNextWaveRewardLB, g.dsRetryFeePercent, g.dsRetryFeeRU, g.dsNanocoresRemaining, g.dsDeathFeePercent,
            g.dsDeathFeeRU, g.dsCashOutReward);
        Kit.Parent(death, g.dsRetryCol, g.dsRetryNopeCol, g.dsRespawnCol, g.dsRespawnNopeCol, g.dsNanocoreShopPopup);
        Show(g.dsRetryCol, g.dsRespawnCol);
        g.dsRespawnButton.transform.SetParent(g.dsRespawnCol.transform, false);
        g.dsScore.text = "Score: *currentscore*";
        g.dsRetryFeePercent.text = "Retry fee: *fee*%";
        g.dsRetryFeeRU.text = "-*ruamount* RU";
        g.dsDeathFeePercent.text = "Death fee: *fee*%";
        g.dsDeathFeeRU.text = "-*ruamount* RU";
        g.dsCashOutReward.text = "Cash out: *ruamount* RU, *lbamount* points, score *score*";
        RetryButton = StartupScene.Button(g.dsRetryCol.transform, "RetryButton", g.TryWaveAgain);
        RespawnButton = g.dsRespawnButton;
        RespawnButton.onClick.AddListener(g.RespawnIntoActiveWave);
        DeathCashOutButton = StartupScene.Button(death, "CashOutButton", g.CashOutFromDeath);
        Transform shop = g.dsNanocoreShopPopup.transform;
        StartupScene.Button(shop, "BuyOneNanocoreButton", () => g.BuyNanocore("onenanocore"));
        StartupScene.Button(shop, "BuyFiveNanocoresButton", () => g.BuyNanocore("fivenanocores"));
        StartupScene.Button(shop, "CloseButton", g.CloseNanocoreShopPopup);

        // the cash-out screen: what the run paid; continue goes back to the menu
        Transform cashout = g.cashoutScreen.transform;
        Kit.Parent(cashout, g.csWaves, g.csReward);
        Kit.Parent(cashout, g.csFeeContainer);
        g.csFee.transform.SetParent(g.csFeeContainer.transform, false);
        Show(g.csFeeContainer);
        g.csWaves.text = "*waves* waves, score *score*";
        g.csReward.text = "*ruamount* RU and *lbamount* points";
        g.csFee.text = "Death fee: *fee*";
        ContinueButton = StartupScene.Button(cashout, "ContinueButton", ReturnToMenu);

        g.timerPopupReadout.transform.SetParent(g.timerPopupMessage.transform, false);

        // screenshot mode: the GUI fades away, the screenshot buttons stay
        Transform shot = g.screenshotScreen.transform;
        Kit.Parent(shot, g.screenshotReadout);
        Kit.Parent(shot, g.disableScreenshotButton, g.bottomScreenshotButtons);
        Kit.Parent(wave, g.enableScreenshotButton);
        g.saveScreenshotButton.transform.SetParent(g.bottomScreenshotButtons.transform, false);
        Show(g.enableScreenshotButton, g.disableScreenshotButton, g.bottomScreenshotButtons);
        Kit.Press(g.enableScreenshotButton, g.EnableScreenshotMode);
        Kit.Press(g.disableScreenshotButton, g.DisableScreenshotMode);
        Kit.Press(g.saveScreenshotButton, g.TakeScreenshot);
    }

    /// <summary>Back to the main menu (its endless panel cashes out a run left unpaid), out of the mode (the menu's level
    /// then ends the endless run: LevelController), time running again.</summary>
    static void ReturnToMenu()
    {
        ShipController.control.ClearCustomLevel();
        Time.timeScale = 1f;
        SceneManager.LoadScene(MainMenuSceneName);
    }

    /// <summary>The rocks the asteroid spawner puts in the belt after each wave (LevelController.asteroids); the
    /// challenges' asteroid fields are made of them too.</summary>
    public static GameObject AsteroidPrefab()
    {
        if (asteroidPrefab != null)
            return asteroidPrefab;
        asteroidPrefab = Kit.Prefab<Asteroid>("EndlessAsteroid", a =>
        {
            Prefabs.Unfill(a);
            a.gameObject.layer = Prefabs.AsteroidsLayer;
            a.gameObject.AddComponent<SphereCollider>().radius = 1f;
            Kit.Child(a.transform, "Model").AddComponent<MeshRenderer>();
            a.health = a.startHealth = 100f;
            a.explodeEffectTag = "asteroidExplosion";
            a.RotateObject = true;
            a.startRandomRotation = true;
            StartupScene.Unset(ref a.icon);
        }).gameObject;
        return asteroidPrefab;
    }

    static void Show(params GameObject[] parts)
    {
        foreach (GameObject part in parts)
            part.SetActive(true);
    }
}
