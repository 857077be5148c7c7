using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>The game as a player reaches a level: the start-up scene (the persistent controllers), then
    /// ShipController.NewGame loading the level's scene, as the game does. Objects a test adds to a scene are
    /// made when the scene loads, beside the scene's own, before any of them starts.</summary>
    public static class LevelWorld
    {
        /// <summary>The start-up scene loaded and woken: ShipController, StoryController, AudioController... exist.</summary>
        public static void Startup()
        {
            Scenes.Register();
            SceneManager.LoadScene("Startup");
            EngineHost.Run(2);
        }

        /// <summary>A later run of the game (the quality chosen before): the start-up scene, then the main menu.</summary>
        public static void MainMenu()
        {
            PlayerPrefs.SetInt("QualitySet", 1);
            Scenes.Register();
            SceneManager.LoadScene(0);
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu3", 30);
            EngineHost.Run(2);
        }

        /// <summary>Start-up, then ShipController.NewGame(level one) with the given story flags already set
        /// (a returning player's); addToLevel adds objects to the level's scene as it loads.</summary>
        public static void EnterLevel(Action addToLevel = null, params string[] flagsSet)
        {
            Startup();
            SetFlags(flagsSet);
            NewGame(GameData.LevelOneTag, addToLevel);
        }

        /// <summary>Start-up, then an endless run of the given difficulty, started as the main menu's endless panel starts
        /// it (EndlessController.endlessType, ShipController.customLevel "endless", then NewGame of the endless level);
        /// before calls the start-up's controllers first.</summary>
        public static void Endless(string difficulty, Action before = null)
        {
            Startup();
            before?.Invoke();
            EndlessController.instance.endlessType = difficulty;
            ShipController.control.customLevel = GameData.EndlessTag;
            NewGame(GameData.EndlessTag);
        }

        /// <summary>Start-up (or the player's next visit, when already up), then a challenge's mission (the first
        /// challenge's unless named), entered as the main menu's challenge panel enters it (ChallengeController's tags,
        /// ShipController.customLevel "challenge", then NewGame of the challenge level); mission, when given, makes the
        /// mission's items (the prefab Resources "Challenge/&lt;challenge&gt;^&lt;mission&gt;") in place of the scene's own.</summary>
        public static void Challenge(string missionTag, Action<Transform> mission = null, string challengeTag = GameData.ChallengeOneTag)
        {
            if (ShipController.control == null) Startup();
            if (mission != null)
                Kit.Prefab<ChallengeExtras>("Challenge/" + challengeTag + "^" + missionTag, extras =>
                {
                    extras.itemHolder = Kit.Child(extras.transform, "Items").transform;
                    extras.items = new GameObject[0];
                    mission(extras.transform);
                });
            ChallengeController.instance.currentChallengeTag = challengeTag;
            ChallengeController.instance.currentMissionTag = missionTag;
            ShipController.control.customLevel = GameData.ChallengeTag;
            NewGame(GameData.ChallengeTag);
        }

        /// <summary>Start-up and the main menu (a player reaches the hub from there or from a level), then the mothership
        /// hub, loaded as the game loads it (ShipController.ReturnToMenu); before calls the start-up's controllers first
        /// (a player's progress).</summary>
        public static void Mothership(Action before = null)
        {
            MainMenu();
            before?.Invoke();
            ShipController.control.ReturnToMenu(true);
            EngineHost.Run(3);
        }

        /// <summary>Further story flags for level one, as a level with more of them holds them (call after Startup).</summary>
        public static void AddStoryFlags(params string[] tags)
        {
            LevelStory level = StoryController.controller.levelStory[0];
            StoryFlag[] flags = new StoryFlag[level.flags.Length + tags.Length];
            level.flags.CopyTo(flags, 0);
            for (int i = 0; i < tags.Length; i++) flags[level.flags.Length + i] = new StoryFlag { tag = tags[i] };
            level.flags = flags;
        }

        /// <summary>Sets exactly the given flags of level one (call after Startup).</summary>
        public static void SetFlags(params string[] flagsSet)
        {
            foreach (StoryFlag flag in StoryController.controller.levelStory[0].flags)
                flag.set = Array.IndexOf(flagsSet, flag.tag) >= 0;
        }

        /// <summary>ShipController.NewGame(tag) run as the game runs it (a coroutine), until its scene is in and started.</summary>
        public static void NewGame(string levelTag, Action addToLevel = null)
        {
            string scene = ShipController.control.FindLevelDataByTag(levelTag).levelResource;
            OnSceneLoad(scene, addToLevel);
            ShipController.control.StartCoroutine(ShipController.control.NewGame(levelTag));
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 60);
            EngineHost.Run(2);
        }

        /// <summary>Runs build once, when the named scene has just been built (before its scripts start).</summary>
        public static void OnSceneLoad(string scene, Action build)
        {
            if (build == null) return;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> hook = null;
            hook = (s, mode) =>
            {
                if (s.name != scene) return;
                SceneManager.sceneLoaded -= hook;
                build();
            };
            SceneManager.sceneLoaded += hook;
        }

        /// <summary>The HUD button of the subsystem fitted at that location.</summary>
        public static SubSystemButton SubsystemButton(SubSystemLocation location)
        {
            foreach (SubSystemButton b in GuiController.report.GetComponentsInChildren<SubSystemButton>(true))
                if (b.subsystemLocation == location) return b;
            return null;
        }

        public static StoryFlag Flag(string tag) { return StoryController.controller.findFlagByTag(tag); }

        /// <summary>A tap (mouse button 0 down for one frame, then up) at a screen point.</summary>
        public static void Tap(Vector3 screenPoint)
        {
            Input.SetMousePosition(screenPoint);
            Input.PressMouseButton(0);
            EngineHost.Step();
            Input.ReleaseMouseButton(0);
            EngineHost.Step();
        }

        /// <summary>A tap anywhere (the dialogue takes any tap).</summary>
        public static void Tap() { Tap(new Vector3(10f, 10f, 0f)); }

        /// <summary>The screen point the main camera shows a world point at.</summary>
        public static Vector3 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    }
}
