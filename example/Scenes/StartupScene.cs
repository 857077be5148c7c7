// The game's first scene (build index 0): the start-up screen that asks the quality once (QualityStartupGUI,
// then MainMenu3), and the controllers the game keeps across scenes, each of which marks itself
// DontDestroyOnLoad when it wakes. Their data comes from GameData.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class StartupScene
{
    /// <summary>Setting: the leaderboard server ("http://127.0.0.1:port"). LeaderboardController's url* fields point
    /// at it with the paths of their placeholders; unset, at the server stand-in's default port on this machine
    /// (the placeholder hosts are never called).</summary>
    public static string LeaderboardBaseUrl;
    public static readonly string DefaultServerUrl = "http://127.0.0.1:" + Starlost.Server.StarlostServer.DefaultPort;

    /// <summary>The start-up screen and the buttons a player presses on it (quality, then start).</summary>
    public static QualityStartupGUI Gui;
    public static Button LowQualityButton, HighQualityButton, ExtremeQualityButton, StartButton, LanguageStartButton;

    public static void Register()
    {
        EngineHost.RegisterScene("Startup", scene => Build());
        GameData.RegisterResources();
    }

    static void Build()
    {
        AddControllers();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        new GameObject("EventSystem").AddComponent<EventSystem>();

        Gui = Kit.Add<QualityStartupGUI>("QualityStartupGUI", null, gui =>
        {
            // both canvases start hidden: Start shows the quality one when no quality was chosen yet
            gui.qualityCanvas.enabled = false;
            gui.languageCanvas.enabled = false;
            Transform quality = gui.qualityCanvas.transform;
            Transform language = gui.languageCanvas.transform;

            gui.qualityText.transform.SetParent(quality, false);
            LowQualityButton = Button(quality, "LowQualityButton", gui.LowQuality);
            HighQualityButton = Button(quality, "HighQualityButton", gui.HighQuality);
            ExtremeQualityButton = Button(quality, "ExtremeQualityButton", gui.ExtremeQuality);
            gui.startButton.name = "StartButton";
            gui.startButton.transform.SetParent(quality, false);
            StartButton = gui.startButton.AddComponent<Button>();
            StartButton.onClick.AddListener(gui.LaunchGame);

            gui.languageSelectedText.transform.SetParent(language, false);
            gui.languageStartButton.transform.SetParent(language, false);
            LanguageStartButton = gui.languageStartButton.AddComponent<Button>();
            LanguageStartButton.onClick.AddListener(gui.EnableQualitySelect);

            gui.ExtremeQualityString = "Extreme";
            gui.HighQualityString = "High";
            gui.LowQualityString = "Low";
        });

        // the makers' FPS counter: a development build only, as the level's debug tools
        if (Debug.isDebugBuild) new GameObject("FPSCounter").AddComponent<FPSCounter>();
    }

    /// <summary>The controllers the game keeps across scenes, with their data, in the order they wake
    /// (ShipController first: the others read its save path and tables). Tests that start in a later scene call this.</summary>
    public static void AddControllers()
    {
        ShipController ship = Kit.Add<ShipController>("ShipController", null, GameData.FillShip);

        Kit.Add<StoryController>("StoryController", null, story =>
        {
            // the main camera registers itself in the level (RegisterFollow)
            Unset(ref story.mainCamera);
            GameData.FillStory(story);
        });

        Kit.Add<LootboxController>("LootboxController");

        Kit.Add<EndlessController>("EndlessController", null, endless =>
        {
            // found in the level when the endless mode starts
            Unset(ref endless.camFollow);
            GameData.FillEndless(endless);
        });

        Kit.Add<ChallengeController>("ChallengeController", null,
            challenges => GameData.FillChallenges(challenges, ship.hardPoints, ship.subSystemData, ship.systemUpgrades));

        Kit.Add<BuildingController>("BuildingController", null, GameData.FillBuildings);
        Kit.Add<CosmeticController>("CosmeticController", null, GameData.FillCosmetics);
        Kit.Add<PurchaseHandler>("PurchaseHandler", null, GameData.FillProducts);
        Kit.Add<AudioController>("AudioController", null, GameData.FillAudio);

        Kit.Add<EffectsController>("EffectsController", null, effects =>
        {
            foreach (string tag in GameData.EffectTags)
            {
                string particleTag = tag;
                Kit.Add<EffectsItem>(particleTag, effects.transform, item =>
                {
                    item.particleTag = particleTag;
                    Kit.Child(item.transform, "Particles").AddComponent<ParticleSystem>();
                    item.gameObject.AddComponent<AudioSource>();
                });
            }
        });

        Kit.Add<AdHandler>("AdHandler");

        // Google Play: sign-in and cloud save, and the leaderboard client that starts once a player is known
        Kit.Add<PlaystoreHandler>("GooglePlay", null, play =>
            Kit.Add<LeaderboardController>("LeaderboardController", play.transform, SetLeaderboardUrls));

        Kit.Add<BackHander>("BackHander");
        Kit.Add<ColourController>("ColourController", null, GameData.FillColours);
    }

    static void SetLeaderboardUrls(LeaderboardController leaderboard)
    {
        string server = string.IsNullOrEmpty(LeaderboardBaseUrl) ? DefaultServerUrl : LeaderboardBaseUrl;
        leaderboard.urlHandshake = Rebase(leaderboard.urlHandshake, server);
        leaderboard.urlSendPlayerScore = Rebase(leaderboard.urlSendPlayerScore, server);
        leaderboard.urlGetPlayerScore = Rebase(leaderboard.urlGetPlayerScore, server);
        leaderboard.urlGetLeaderboardEntries = Rebase(leaderboard.urlGetLeaderboardEntries, server);
    }

    /// <summary>The placeholder's path on another server.</summary>
    public static string Rebase(string url, string baseUrl)
    {
        return baseUrl.TrimEnd('/') + new Uri(url).AbsolutePath;
    }

    /// <summary>A button under parent that calls action when pressed.</summary>
    public static Button Button(Transform parent, string name, UnityAction action)
    {
        GameObject go = Kit.Child(parent, name);
        go.AddComponent<RectTransform>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>Removes the object Kit made for a reference the scene leaves empty.</summary>
    public static void Unset(ref GameObject field)
    {
        if (field != null) UnityEngine.Object.DestroyImmediate(field);
        field = null;
    }
}
