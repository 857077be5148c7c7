// The challenges (job 14). ChallengeController sets a challenge up when a scene named "challenge" loads (it applies the
// mission's fixed loadout to the level's ship and shows the challenge screen); the scene "challenge" registered here holds
// the challenge's own objects: the challenge screen (ChallengeModeGUI: the mission's card and loadout, the loader, the
// start button, the end popup with its stats) and the point the mission's items are loaded under (ChallengeModeHelper);
// the level under it holds the HUD's subsystem bar the loadout fills (SubsystemLoader) and the hub's screens (MothershipGUI,
// hidden in a level: the challenge screen reads its icons). It is loaded over a level: the challenge level plays on the story level's
// scene (GameData: the "challenge" level's resource is "Level1"); when that scene loads with ShipController.customLevel
// "challenge", it becomes the challenge level (LevelController.levelTag "challenge", no story, no waiting scout, the
// ship's weapons loaded by the challenge: WeaponControl.isChallengeMode) and "challenge" is loaded additively.
//
// Each mission's items are the prefab Resources "Challenge/<challenge tag>^<mission tag>" (ChallengeController.LoadScenario),
// made here: a TimedSpawner sending scout ships once the mission runs, a KillVictory counting them (the victory rule),
// DeathDefeat and TimerDefeat (the defeat rules), ChallengeExtras and the ChallengeVictory that checks the rules (the
// other challenges' missions: ChallengeMissions).
//
// The mission, as the game runs it: the challenge screen opens (its intro's end event starts loading the mission:
// PanelButtonManager.ActivateButtons); once the items are in, its start button (LaunchButton) lets time run; the scouts
// come a second later; destroying them all wins (the end popup: reward, PB score), losing the ship or the time loses
// (retry or exit). Reward and exit return to the main menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class ChallengeScene
{
    public const string SceneName = GameData.ChallengeScene;
    public const string MainMenuSceneName = "MainMenu3";

    /// <summary>What a mission sends: scout ships, this many per mode (Easy, Normal, Insane), to destroy within TimeLimit
    /// seconds (its TimerDefeat).</summary>
    public static readonly Dictionary<ChallengeController.ChallengeMode, int> ScoutsPerMode = new Dictionary<ChallengeController.ChallengeMode, int>
    {
        { ChallengeController.ChallengeMode.Easy, 2 },
        { ChallengeController.ChallengeMode.Normal, 4 },
        { ChallengeController.ChallengeMode.Insane, 6 },
    };
    public const float TimeLimit = 180f;

    public static ChallengeModeGUI Gui;
    public static ChallengeModeHelper SpawnPoint;
    /// <summary>The level's hidden hub and subsystem bar (LevelScene's), which the challenge uses.</summary>
    public static MothershipGUI Hub;
    public static SubsystemLoader SubsystemBar;
    /// <summary>The challenge screen's start button (shown once the mission is loaded) and the end popup's buttons.</summary>
    public static Button LaunchButton, RewardButton, RetryButton, ExitButton;

    public static void Register()
    {
        EngineHost.RegisterScene(SceneName, scene => Build());
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // the level under the challenge: the story level's scene as the challenge level, then the challenge's own scene over it
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != LevelScene.SceneName || ShipController.control == null || ShipController.control.customLevel != GameData.ChallengeTag)
            return;
        EndlessScene.StoryLevelAsMode(GameData.ChallengeTag);
        WeaponControl.weaponcontrol.isChallengeMode = true;
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
    }

    static void Build()
    {
        RegisterMissions();

        // the level's hub (the challenge screen asks it for the loadout's icons when it starts) and its HUD's subsystem
        // bar (ChallengeController loads the loadout's buttons into it: their prefabs are Prefabs' "Subsystem/<type>")
        Hub = LevelScene.Hub;
        SubsystemBar = LevelScene.SubsystemBar;

        SpawnPoint = new GameObject("ChallengeSpawnPoint").AddComponent<ChallengeModeHelper>();

        GameObject canvas = new GameObject("ChallengeCanvas", typeof(RectTransform), typeof(Canvas));
        Gui = Kit.Add<ChallengeModeGUI>("ChallengeModeGUI", canvas.transform, SetupGui);
    }

    static void SetupGui(ChallengeModeGUI g)
    {
        // the mission's card: shown by ChallengeController when the level loads; its intro's end starts loading the mission
        Transform card = g.challengeModeGUI.transform;
        Kit.Parent(card, g.challengeName, g.challengeDescription, g.missionIcon, g.missionType, g.missionScore, g.missionRules,
            g.missionReward, g.missionAttempts, g.missionStatus, g.missionLoadoutHardpointHolder, g.missionLoadoutDroneHolder,
            g.missionLoadoutSubsystemHolder);
        Kit.Parent(card, g.loader, g.launchChallengeButton);
        g.missionType.text = "{[TYPE]} - {[MODE]}";
        g.missionScore.text = "Best score: {[SCORE]}";
        g.missionAttempts.text = "Attempt {[AMOUNT]}";
        g.missionStatus.text = "Status: {[STATUS]}";
        g.loadoutItemPrefab = Kit.Prefab<ChallengeGUILoadoutItem>("ChallengeMissionLoadoutItem").gameObject;
        PanelButtonManager panel = g.challengeModeGUI.AddComponent<PanelButtonManager>();
        panel.manageLoading = true;
        panel.challengeGui = g;
        ClipEndEvent intro = g.challengeModeGUI.AddComponent<ClipEndEvent>();
        intro.method = "ActivateButtons";
        // the card leaves with its exit clip once the mission starts
        Kit.ExitClip(g.challengeModeGUI);
        LaunchButton = Kit.Press(g.launchChallengeButton, g.StartChallenge);

        // the messages over the level
        g.challengeCompleteIcon.transform.SetParent(g.challengeCompleteMessage.transform, false);
        g.timerPopupReadout.transform.SetParent(g.timerPopupMessage.transform, false);

        // the end popup: the score and stats, the reward (won) or a hint (lost)
        Transform popup = g.challengeCompletePopup.transform;
        Kit.Parent(popup, g.scorePart, g.statsPart, g.rewardBlock, g.challengeAttemptsBlock, g.hintBlock, g.exitButton, g.rewardButton, g.retryButton);
        Kit.Parent(g.scorePart.transform, g.challengePopupScore, g.challengePopupPBScore);
        Kit.Parent(g.statsPart.transform, g.challengeStatHolder);
        Kit.Parent(g.rewardBlock.transform, g.challengeReward);
        Kit.Parent(g.challengeAttemptsBlock.transform, g.challengeAttemptsText, g.challengeStatusText);
        Kit.Parent(g.hintBlock.transform, g.hintText);
        Kit.Parent(popup, g.challengePopupTitle, g.challengeTitle);
        g.hintText.text = "Hint: {[HINT]}";
        g.challengeStatItemPrefab = Kit.Prefab<ChallengeStatItem>("ChallengeStatItem").gameObject;
        RewardButton = Kit.Press(g.rewardButton, ReturnToMenu);
        ExitButton = Kit.Press(g.exitButton, ReturnToMenu);
        RetryButton = Kit.Press(g.retryButton, g.RetryChallenge);
    }

    /// <summary>Out of the challenge to the main menu: the mission stops counting; the ship is the player's again (it flew the
    /// mission's loadout; the save holds the player's, with the reward ChallengeController.ApplyReward added to it); out of
    /// the mode; time runs again.</summary>
    static void ReturnToMenu()
    {
        ChallengeController.instance.StopScenario();
        ShipController.control.Load();
        ShipController.control.ClearCustomLevel();
        Time.timeScale = 1f;
        SceneManager.LoadScene(MainMenuSceneName);
    }

    // ---- the missions' items: Resources "Challenge/<challenge>^<mission>" ----

    static void RegisterMissions()
    {
        RegisterOtherMissions();
        foreach (ChallengeController.ChallengeHolder challenge in ChallengeController.instance.challenges)
            foreach (ChallengeController.ChallengeMissionHolder mission in challenge.missions)
                Mission(challenge.tag + "^" + mission.tag, ScoutsPerMode.TryGetValue(mission.mode, out int scouts) ? scouts : 2);
    }

    static void Mission(string name, int scouts)
    {
        MissionItems(name, TimeLimit, (extras, t) =>
        {
            KillVictory kills = Kit.Add<KillVictory>("Kills", t, k =>
            {
                k.killsRequired = k.killsLeft = scouts;
                k.guiTemplate = "Destroy {[AMOUNT]} {[TYPE]}";
                k.guiKillName = "scout ships";
                k.guiFinished = "All scouts destroyed!";
                k.Priority = 1;
            });
            Spawner(t, "Scouts", EnemyTypes.ScoutShip, scouts, new Vector3(12f, 0f, 8f), true, kills);
            return kills;
        });
    }
}
