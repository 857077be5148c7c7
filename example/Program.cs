// The start: Unity loads the game's first scene and runs its objects; this program plays that part and
// no more. It starts the leaderboard and news server stand-in, registers the scenes (made in code when
// SceneManager loads them), loads scene 0 and steps the frame loop, printing the game's log. A player
// taps through the game as a person would: quality, main menu, mothership, the first level (mining,
// a subsystem, combat, dialogue, docking), back to the mothership, the warp to the second sector bought,
// the second level (its bosses), back again. On the same data folder again, it returns from the level it is at.
// Usage: dotnet run --project example [-- --frames N] [--development]
//   (N bounds the frames run; default 4500. --development: a development build, Debug.isDebugBuild, with the debug tools)
using System;
using System.Linq;
using Starlost.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    static int budget;

    public static int Main(string[] args)
    {
        budget = 4500;
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--frames") budget = int.Parse(args[i + 1]);
        EngineHost.DevelopmentBuild = args.Contains("--development");

        using (StarlostServer server = new StarlostServer())
        {
            server.Start(0);
            StartupScene.LeaderboardBaseUrl = server.BaseUrl;
            MainMenuScene.NewsBaseUrl = server.BaseUrl;

            Scenes.Register();
            SceneManager.LoadScene(0);
            try { Play(); }
            finally
            {
                EngineHost.Quit();
                Console.WriteLine("[start] ran " + Time.frameCount + " frames, " + Time.time.ToString("F1") + " s of game time, "
                    + EngineHost.Exceptions.Count + " script exceptions");
            }
        }
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }

    static void Play()
    {
        Frames(5);
        if (StartupScene.Gui != null && StartupScene.Gui.qualityCanvas.enabled)
        {
            Say("first run: the start-up screen asks for the quality");
            Tap(StartupScene.LowQualityButton);
            Tap(StartupScene.StartButton);
        }
        if (!Until(() => SceneManager.GetActiveScene().name == "MainMenu3", 300)) return;
        Say("main menu; news: " + (MainMenuScene.Message != null ? "shown" : "none"));
        Frames(60);

        Tap(MainMenuScene.Campaign.unfoldButton.GetComponent<UnityEngine.UI.Button>());
        Frames(30);
        Tap(MainMenuScene.Campaign.launchButton.GetComponent<UnityEngine.UI.Button>());
        if (!Until(() => SceneManager.GetActiveScene().name == "Mothership", 300)) return;
        Say("mothership hub, RU " + ShipController.control.Resources);
        Frames(60);

        Tap(MothershipScene.LaunchButton);
        if (!Until(() => SceneManager.GetActiveScene().name == LevelScene.SceneName || SceneManager.GetActiveScene().name == GameData.LevelTwoScene, 600)) return;
        Say("level " + ShipController.control.currentLevel + " started; sector two "
            + (ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).unlocked ? "open" : "locked") + "; story flags set: "
            + string.Join(" ", StoryController.controller.levelStory.SelectMany(l => l.flags.Where(f => f.set).Select(f => l.levelTag + "." + f.tag))));
        if (ShipController.control.currentLevel != GameData.LevelOneTag)
        {
            // a returning player (the same data folder): the level's story is done, its return-to-base button shown
            Until(() => LevelScene.ReturnToBase.gameObject.activeInHierarchy, 300);
            Tap(LevelScene.ReturnToBase);
            if (Until(() => SceneManager.GetActiveScene().name == "Mothership", 300)) Say("back at the mothership, RU " + ShipController.control.Resources);
            return;
        }

        // mine the first asteroid: tap and hold on it (tapping also moves the story dialogue on)
        Asteroid rock = LevelScene.Asteroids.FirstOrDefault(a => a != null);
        while (rock != null && !rock.isdead && budget > 0)
        {
            if (StoryController.controller.BusyWithStory()) TapAt(Vector3.zero, 2);
            else HoldOn(rock.transform.position, 20);
        }
        if (rock != null) Say("asteroid mined, cargo " + ShipController.control.gameCargo + ", resources " + ShipController.control.gameResources);

        // the enemies are coming: tap the HUD's first subsystem button once (the ability the ship fits there)
        SubSystemButton ability = LevelScene.SubsystemBar != null ? LevelScene.SubsystemBar.GetComponentInChildren<SubSystemButton>() : null;
        if (ability != null && Until(() => ability.abilityButton.interactable, 300))
        {
            float fuel = ShipController.control.gameFuel;
            EventSystem.Click(ability.abilityButton.gameObject);
            Say("subsystem " + ability.subSystemType + " used, fuel " + fuel.ToString("F0") + " -> " + ShipController.control.gameFuel.ToString("F0"));
            Frames(2);
        }

        // the enemies come; the turrets fight them; tap the story through until the level is complete
        Until(() =>
        {
            TapThroughStory();
            return LevelScene.ReturnToBase != null && LevelScene.ReturnToBase.gameObject.activeInHierarchy;
        }, budget);
        int[] kills = CombatController.combatcontroller.currentEnemiesKilled;
        Say("enemies killed " + ShipController.control.enemiesKilled + " (scouts " + kills[(int)EnemyTypes.ScoutShip] + ", assassins "
            + kills[(int)EnemyTypes.Assassin] + "), cargo " + ShipController.control.gameCargo
            + ", resources " + ShipController.control.gameResources + ", level finished: "
            + ShipController.control.FindLevelDataByTag(ShipController.control.currentLevel).finishedLevel);
        Dock();
        Tap(LevelScene.ReturnToBase);
        if (!Until(() => SceneManager.GetActiveScene().name == "Mothership", 300)) return;
        Say("back at the mothership, RU " + ShipController.control.Resources);
        Frames(60);

        // sector two is open: on the map, buy its warp, then launch
        Tap(MothershipScene.MapButton);
        Tap(MothershipScene.DestinationPoint(GameData.LevelTwoTag).GetComponent<UnityEngine.UI.Button>());
        WarpLocationPanel warp = MothershipScene.WarpPanel;
        Say("map: sector two " + warp.warpText.text);
        Tap(warp.warpButton);
        Say("warp bought: RU " + ShipController.control.Resources + ", current level " + ShipController.control.currentLevel);
        Tap(warp.cancelButton);
        Tap(MothershipScene.LaunchButton);
        if (!Until(() => SceneManager.GetActiveScene().name == GameData.LevelTwoScene, 600)) return;
        Say("level " + ShipController.control.currentLevel + " started");

        // the bosses, Yama then Anubis, come at the ship, whose weapons fight them; tap the story through
        foreach (BossBase boss in new BossBase[] { LevelScene.Yama, LevelScene.Anubis })
        {
            string name = boss.name;
            Until(() =>
            {
                TapThroughStory();
                return boss == null || boss.isDead;
            }, budget);
            Say(name + " destroyed; ship hull " + ShipController.control.gameHealth.ToString("F0") + ", shield " + ShipController.control.gameShield.ToString("F0"));
        }
        Until(() =>
        {
            TapThroughStory();
            return LevelScene.ReturnToBase.gameObject.activeInHierarchy;
        }, budget);
        Say("level finished: " + ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).finishedLevel);
        Dock();
        Tap(LevelScene.ReturnToBase);
        if (!Until(() => SceneManager.GetActiveScene().name == "Mothership", 300)) return;
        Say("back at the mothership, RU " + ShipController.control.Resources);
        Frames(60);
    }

    // the story told, fly into the mothership's dock (a stretch at a time) and stay until the hold is unloaded into RU
    static void Dock()
    {
        while (StoryController.controller.BusyWithStory() && budget > 0) TapAt(Vector3.zero, 2);
        long ru = ShipController.control.Resources;
        int hold = ShipController.control.gameResources;
        Frames(15); // a pause: a touch soon after the last tap would be a double tap, a dash
        while (ShipController.control.gameResources > 0 && budget > 0)
        {
            Vector3 ship = SetStaticShipObject.shipTransformCache.position;
            HoldOn(ship + Vector3.ClampMagnitude(LevelScene.Dock.transform.position - ship, 8f), 20);
        }
        Say("docked: the hold's " + hold + " RU unloaded, RU " + ru + " -> " + ShipController.control.Resources);
    }

    // while the dialogue tells its story, a tap now and then turns its pages
    static void TapThroughStory()
    {
        if (StoryController.controller.BusyWithStory() && Time.frameCount % 20 == 0) TapAt(Vector3.zero, 2);
    }

    static void Say(string line) { Debug.Log("[start] " + line); }

    static void Frames(int n) { for (int i = 0; i < n && budget > 0; i++, budget--) EngineHost.Step(); }

    static bool Until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames && budget > 0; i++, budget--)
        {
            if (condition()) return true;
            EngineHost.Step();
        }
        if (condition()) return true;
        Say("stopped waiting (frame " + Time.frameCount + ")");
        return false;
    }

    static void Tap(UnityEngine.UI.Button button)
    {
        EventSystem.Click(button.gameObject);
        Frames(2);
    }

    // a finger on the screen at that world point for some frames
    static void HoldOn(Vector3 world, int frames)
    {
        Camera cam = Camera.main;
        Input.SetMousePosition(cam != null ? cam.WorldToScreenPoint(world) : Vector3.zero);
        Input.PressMouseButton(0);
        Frames(frames);
        Input.ReleaseMouseButton(0);
        Frames(1);
    }

    static void TapAt(Vector3 screen, int frames)
    {
        Input.SetMousePosition(screen);
        Input.PressMouseButton(0);
        Frames(frames);
        Input.ReleaseMouseButton(0);
        Frames(1);
    }
}
