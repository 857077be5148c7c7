// The main menu scene ("MainMenu3"): the menu screen (MainMenuGui) with the three game modes (campaign, endless,
// challenges), the options and help screens, the news ticker (MenuMessage), the lootbox screen, the leaderboard
// panel (LeaderboardPanelManager: the boards, the player's cards on the endless and challenge panels) and the
// hangar (the mothership hub in its menu form: MothershipGUI with MainMenuGui present, closed back to the menu).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static partial class MainMenuScene
{
    /// <summary>Setting: the news server ("http://127.0.0.1:port"). MenuMessage's messageURL* fields point at it with
    /// the paths of their placeholders; unset, at the server stand-in's default port on this machine.</summary>
    public static string NewsBaseUrl;

    /// <summary>The scene where the campaign's launch button goes (the mothership hub), and the one the modes'
    /// launch buttons go to (it starts ShipController.NewGame with ShipController.GetCurrentLevel()).</summary>
    public const string MothershipSceneName = "Mothership";
    /// <summary>
    /// Name of the scene LaunchMode loads after it clears isMainMenu and resets the time scale; the
    /// chosen level is reached from there.
    /// </summary>
    public const string LoadingSceneName = "LoadingScene";

    // what a driver presses or reads
    public static MainMenuGui Menu;
    /// <summary>
    /// Built by Mode in Build, each holding the other two in otherPanels. BuildLeaderboard reads
    /// Endless and Challenges to place the player cards, so these must be assigned before it runs.
    /// </summary>
    public static GameModeGUIController Campaign, Endless, Challenges;
    public static GUIOptionsScreen Options;
    public static GUIHelpScreen Help;
    public static MenuMessage Message;
    public static LootboxGUI Lootbox;
    /// <summary>
    /// Filled in Build. SignInButton and SignOutButton are added to the menu's logged-out and
    /// logged-in objects, and both call the same PlaystoreHandler method.
    /// </summary>
    public static Button OptionsButton, HelpButton, LootboxButton, SignInButton, SignOutButton, CloudSaveButton, CloudLoadButton;
    /// <summary>The hangar: the hub opened over the menu (HangarButton); its close button returns to the menu.</summary>
    public static MothershipGUI Hangar;
    /// <summary>
    /// Calls OpenHangar.
    /// </summary>
    public static Button HangarButton;
    /// <summary>The leaderboard panel (LeaderboardButton opens the overall board; the endless and challenge panels open theirs).</summary>
    public static LeaderboardPanelManager Leaderboard;
    /// <summary>
    /// Calls SetPanelOpen with no board type; the sidebar buttons pass one.
    /// </summary>
    public static Button LeaderboardButton;
    /// <summary>The panel's sidebar, one button per board by its type ("Campaign", "EndlessEasy", "Challenge&lt;tag&gt;"...), and its modifiers.</summary>
    public static readonly Dictionary<string, Button> BoardButtons = new Dictionary<string, Button>();
    /// <summary>
    /// Keyed by the strings in Modifiers and filled in BuildLeaderboard. BoardButtons only receives
    /// single-board buttons, including those inside a group's dropdown, never the group buttons. A
    /// repeated key overwrites the earlier button.
    /// </summary>
    public static readonly Dictionary<string, Button> ModifierButtons = new Dictionary<string, Button>();
    /// <summary>The leaderboard modifiers (the server's "Top&lt;N&gt;" and "Me").</summary>
    public static readonly string[] Modifiers = { "Top50", "Me" };

    /// <summary>
    /// The registered lambda ignores its scene argument and builds everything through Build.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("MainMenu3", scene => Build());
    }

    /// <summary>
    /// The order matters: camera and event system, then the hangar with isMainMenu off, then the
    /// menu canvas and mode panels, then the leaderboard, which needs the mode panels. The screens,
    /// menu buttons and news ticker follow, and button sounds are attached last.
    /// </summary>
    static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        // The standard tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // Unity UI only receives clicks through an EventSystem in the scene.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // the hangar first: it starts before the menu shows (MainMenuGui.Display sets isMainMenu), so it hides itself
        ShipController.control.isMainMenu = false;
        // what the hangar's combat controller reads even when idle (and the mothership scene's, which holds none)
        Kit.Add<LevelController>("LevelController", null, l => l.levelTag = MothershipScene.HubTag);
        Kit.Add<CombatController>("CombatController", null, c => c.isMainMenuController = true);
        // The hub gets its own canvas, separate from MainMenuCanvas. Hangar is kept so OpenHangar
        // can call Display on it later.
        GameObject hangarCanvas = new GameObject("HangarCanvas", typeof(RectTransform), typeof(Canvas));
        Hangar = MothershipScene.BuildHub(hangarCanvas.transform, true);

        // Everything else in the menu hangs under this root: the menu, leaderboard, screens and
        // news ticker.
        GameObject canvas = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas));
        Transform root = canvas.transform;

        Menu = Kit.Add<MainMenuGui>("MainMenuGui", root, menu =>
        {
            menu.mainMenuMusic.clip = GameData.Clip("menuMusic");
            menu.mainMenuMusic.loop = true;
            // it plays as the scene wakes; the menu pauses it with the music off (MainMenuGui.Display), the options un-pause it
            menu.mainMenuMusic.playOnAwake = true;
            // Which of the two objects is visible decides whether the player sees sign-in or
            // sign-out. Both buttons route to ConnectButtonPress.
            SignInButton = menu.loggedOutButton.AddComponent<Button>();
            SignInButton.onClick.AddListener(() => PlaystoreHandler.instance.ConnectButtonPress());
            SignOutButton = menu.loggedInButton.AddComponent<Button>();
            SignOutButton.onClick.AddListener(() => PlaystoreHandler.instance.ConnectButtonPress());
            foreach (GameObject panel in new[] { menu.cloudFailurePanel, menu.cloudSuccessPanel, menu.loginFailurePanel })
            {
                // Each close lambda captures this local, so every panel's close button hides only
                // its own panel.
                GameObject p = panel;
                StartupScene.Button(p.transform, "CloseButton", () => p.SetActive(false));
            }
        });
        // The mode panels and the menu buttons are parented here, so hiding menuPanel in
        // OpenHangar hides all of them at once.
        Transform panelRoot = Menu.menuPanel.transform;

        Campaign = Mode(panelRoot, "Campaign", GameModeKind.Campaign);
        Endless = Mode(panelRoot, "Endless", GameModeKind.Endless);
        Challenges = Mode(panelRoot, "Challenges", GameModeKind.Challenges);
        // Each panel lists exactly the two other panels.
        Campaign.otherPanels = new[] { Endless, Challenges };
        Endless.otherPanels = new[] { Campaign, Challenges };
        Challenges.otherPanels = new[] { Campaign, Endless };
        // This must come after the three Mode calls, because the leaderboard puts player cards
        // inside Endless.endlessUnlockedInfo and Challenges.challengeLBBox. It also reads
        // ChallengeController.instance through Boards.
        Leaderboard = BuildLeaderboard(root);
        ExitClips();

        // The screens are built fully and then deactivated, so they start hidden. Their buttons
        // below re-activate them.
        Options = Kit.Add<GUIOptionsScreen>("OptionsScreen", root, SetupOptions);
        Options.gameObject.SetActive(false);
        Help = Kit.Add<GUIHelpScreen>("HelpScreen", root, SetupHelp);
        Help.gameObject.SetActive(false);
        Lootbox = Kit.Add<LootboxGUI>("LootboxGUI", root, SetupLootbox);
        // The lootbox clips are attached while the object is still active, before it is hidden.
        MothershipScene.LootboxClips(Lootbox);
        Lootbox.gameObject.SetActive(false);

        OptionsButton = StartupScene.Button(panelRoot, "OptionsButton", () =>
        {
            // The screen is activated first and then told to Load its values.
            Options.gameObject.SetActive(true);
            Options.Load();
        });
        HelpButton = StartupScene.Button(panelRoot, "HelpButton", () => Help.gameObject.SetActive(true));
        LootboxButton = StartupScene.Button(panelRoot, "LootboxButton", () =>
        {
            // Activated before Show(true), so Show runs on a live object.
            Lootbox.gameObject.SetActive(true);
            Lootbox.Show(true);
        });
        HangarButton = StartupScene.Button(panelRoot, "HangarButton", OpenHangar);
        LeaderboardButton = StartupScene.Button(panelRoot, "LeaderboardButton", () => Leaderboard.SetPanelOpen());
        CloudSaveButton = StartupScene.Button(panelRoot, "CloudSaveButton", () => PlaystoreHandler.instance.ActionNewGameSaveRequest());
        CloudLoadButton = StartupScene.Button(panelRoot, "CloudLoadButton", () => PlaystoreHandler.instance.LoadGameSnapShot());

        Message = Kit.Add<MenuMessage>("MenuMessage", root, message =>
        {
            // Passing false keeps the text item's local layout when it moves into the container.
            message.messageTextItem.transform.SetParent(message.messageContainer.transform, false);
            // An empty or null NewsBaseUrl falls back to StartupScene.DefaultServerUrl. Each of
            // the three message URLs is then rebased onto that one server.
            string server = string.IsNullOrEmpty(NewsBaseUrl) ? StartupScene.DefaultServerUrl : NewsBaseUrl;
            message.messageURLFirstRun = StartupScene.Rebase(message.messageURLFirstRun, server);
            message.messageURLNormal = StartupScene.Rebase(message.messageURLNormal, server);
            message.messageURLhacker = StartupScene.Rebase(message.messageURLhacker, server);
        });
        // This runs last so that every button created above under the menu canvas already exists.
        // The hangar's canvas is not passed here.
        Kit.ButtonSounds(canvas);
    }

    /// <summary>
    /// Used only by Mode, which turns it into exactly one true flag among isCampaign, isEndless and
    /// isChallenges.
    /// </summary>
    enum GameModeKind { Campaign, Endless, Challenges }

    /// <summary>
    /// Builds one mode panel under the given parent. The kind picks the panel's flags and its
    /// launch action: campaign goes to LaunchCampaign, the others to LaunchMode. Only the endless
    /// panel keeps its boost readout and gets SetupEndless, and only the challenges panel gets
    /// SetupChallenges.
    /// </summary>
    static GameModeGUIController Mode(Transform parent, string name, GameModeKind kind)
    {
        return Kit.Add<GameModeGUIController>(name, parent, mode =>
        {
            mode.isCampaign = kind == GameModeKind.Campaign;
            mode.isEndless = kind == GameModeKind.Endless;
            mode.isChallenges = kind == GameModeKind.Challenges;
            mode.mainRectTrans.gameObject.AddComponent<CanvasGroup>();
            mode.mainRectPosYOriginal = 0f;

            // the panel's parts are shown (OnEnable hides the back and launch buttons)
            foreach (GameObject part in new[] { mode.unfoldButton, mode.modeDesc1, mode.modeDesc2, mode.content })
            {
                // With false, each part keeps its local layout inside mainRectTrans.
                part.transform.SetParent(mode.mainRectTrans, false);
                part.SetActive(true);
            }
            // Only reparented here; they are not activated.
            mode.backButton.transform.SetParent(mode.mainRectTrans, false);
            mode.launchButton.transform.SetParent(mode.mainRectTrans, false);
            mode.unfoldButton.AddComponent<Button>().onClick.AddListener(mode.UnfoldToMax);
            mode.backButton.AddComponent<Button>().onClick.AddListener(mode.BackToModeList);
            // The launch button is a ColouredButton rather than a plain Button, and its listener
            // depends on the kind.
            ColouredButton launch = mode.launchButton.AddComponent<ColouredButton>();
            if (kind == GameModeKind.Campaign) launch.onClick.AddListener(LaunchCampaign);
            else launch.onClick.AddListener(LaunchMode);

            if (kind == GameModeKind.Endless) SetupEndless(mode);
            else
            {
                // only the endless panel has the boost readout (Update fills it when it is set)
                Unset(ref mode.endlessBoostDesc);
                // Unset destroys the object Kit made and nulls the field, so the null check in
                // Update skips the readout.
                Unset(ref mode.boostPanelNanocoresCount);
            }
            if (kind == GameModeKind.Challenges) SetupChallenges(mode);
        });
    }

    // The campaign goes to the mothership hub; the modes (endless, challenge: ShipController.customLevel is set by
    // their panels) go through the loading scene into their level, as MothershipGUI.Launch does
    // (the level's LevelController loads the story flags).
    static void LaunchCampaign()
    {
        // Unlike LaunchMode, this loads the hub directly, leaving isMainMenu and Time.timeScale as
        // they are.
        SceneManager.LoadScene(MothershipSceneName);
    }

    // the hangar covers the menu until its close button (MothershipGUI.Close shows the menu again)
    static void OpenHangar()
    {
        Menu.menuPanel.SetActive(false);
        // This switches back on the flag that Build cleared before building the hub, and it must
        // be set before Display runs.
        ShipController.control.isMainMenu = true;
        Hangar.Display();
    }

    static void LaunchMode()
    {
        ShipController.control.isMainMenu = false;
        // The level starts at normal speed, whatever scale the menu was left at.
        Time.timeScale = 1f;
        SceneManager.LoadScene(LoadingSceneName);
    }

    /// <summary>
    /// Fills the endless panel: the text templates and colours, the four difficulty buttons, the
    /// boost, multiplier and leaderboard buttons, the nanocore purchase panel and the multiplier
    /// list.
    /// </summary>
    static void SetupEndless(GameModeGUIController mode)
    {
        // the texts' templates (Start keeps them and fills the *fields*)
        mode.endlessDescription.text = "Endless *mode*: survive wave after wave.";
        mode.endlessLockedDescription.text = "Endless *mode* opens once you reach *sectorreq*.";
        mode.endlessPBWaveCount.text = "Best: *waves* waves";
        mode.endlessPBRUCount.text = "Best: *ruamount* RU";
        mode.endlessPBLBCount.text = "Best: *boxes* lootbox points";
        mode.endlessRules.text = "Death fee *death fee*, retry fee *retry fee*, *lives*. Reward *rewardamount* RU, +*rewardincrease* a wave*nanocoreamount*.";
        mode.endlessBoostDesc.text = "<color=#*color*>Boost: *booststatus*</color>";
        mode.endlessMultiDesc.text = "<color=#*color*>Multiplier: *activemulti*</color>";
        mode.endlessCSWaves.text = "*waves* waves completed";
        mode.endlessCSReward.text = "*ruamount* RU and *lbamount* lootbox points";
        mode.endlessCSFee.text = "Death fee: *fee*";
        mode.endlessMultiColourInactive = Color.gray;
        mode.endlessMultiColourActive = Color.green;
        mode.endlessBoostColourActive = Color.yellow;

        Transform content = mode.content.transform;
        // The array index follows this order, so modeButtons[0] is EASY and modeButtons[3] is
        // HARDCORE. Each button's mode is its label string.
        string[] modes = { "EASY", "NORMAL", "INSANE", "HARDCORE" };
        mode.modeButtons = new ModeDifficultyButton[modes.Length];
        for (int i = 0; i < modes.Length; i++)
        {
            // Each lambda captures its own label, so every button keeps its own difficulty.
            string label = modes[i];
            mode.modeButtons[i] = Kit.Add<ModeDifficultyButton>(label, content, button =>
            {
                button.mode = label;
                button.gameMode = mode;
                button.gameObject.AddComponent<Button>().onClick.AddListener(button.Activate);
            });
        }
        // BuildLeaderboard later places the PlayerInfoEndless card inside endlessUnlockedInfo.
        mode.endlessUnlockedInfo.transform.SetParent(content, false);
        mode.endlessLockedInfo.transform.SetParent(content, false);
        StartupScene.Button(content, "BoostButton", mode.OpenBoostPanel);
        StartupScene.Button(content, "MultiplierButton", mode.OpenMultiplierPanel);
        StartupScene.Button(content, "LeaderboardButton", mode.OpenLeaderboard);

        StartupScene.Button(mode.boostPanel.transform, "BoostViaNanocoreButton", mode.BoostEndlessViaNanocore);
        StartupScene.Button(mode.boostPanel.transform, "CloseButton", mode.CloseBoostPanel);
        // BuyNanocore receives a product string: "onenanocore" for one and "fivenanocores" for
        // five.
        StartupScene.Button(mode.buyNanocoresPanel.transform, "BuyOneNanocoreButton", () => mode.BuyNanocore("onenanocore"));
        StartupScene.Button(mode.buyNanocoresPanel.transform, "BuyFiveNanocoresButton", () => mode.BuyNanocore("fivenanocores"));
        StartupScene.Button(mode.buyNanocoresPanel.transform, "CloseButton", mode.CloseBuyNanocoresPanel);
        StartupScene.Button(mode.endlessCashoutScreen.transform, "CloseButton", mode.CloseEndlessCashoutPanel);

        GameObject multiplierButton = Kit.Prefab<EndlessMultiplierButtonItem>("EndlessMultiplierButton", item =>
        {
            // The ColouredButton is both added and stored in the item's butt field. ButtonCall is
            // given the method name "Activate".
            item.butt = item.gameObject.AddComponent<ColouredButton>();
            item.gameObject.AddComponent<ButtonCall>().method = "Activate";
        }).gameObject;
        Kit.Add<EndlessMultiplierList>("MultiplierList", mode.multiplierPanel.transform, list =>
        {
            list.multiplierButtonPrefab = multiplierButton;
            // Adding a RectTransform replaces the object's plain Transform, so the field is
            // re-read from the object instead of pointing at the replaced component.
            list.parentMultiHolder.gameObject.AddComponent<RectTransform>();
            list.parentMultiHolder = list.parentMultiHolder.GetComponent<RectTransform>();
            list.modeGuiController = mode;
        });
    }

    /// <summary>
    /// Fills the challenges panel: the locked message, the prefabs for list lines and loadout
    /// items, the three difficulty buttons and the leaderboard button.
    /// </summary>
    static void SetupChallenges(GameModeGUIController mode)
    {
        mode.challengeLockedMessage.text = "Unlocks once you reach *sectorname*.";
        mode.challengeListItemPrefab = Kit.Prefab<ChallengeLineItem>("ChallengeLineItem", item =>
        {
            // The title holds a *name* placeholder. Each line gets three indicators, named
            // EasyIndicator, NormalIndicator and InsaneIndicator.
            item.TitleText.text = "*name*";
            item.easyIndicator = Indicator(item.transform, "Easy");
            item.normalIndicator = Indicator(item.transform, "Normal");
            item.insaneIndicator = Indicator(item.transform, "Insane");
            item.gameObject.AddComponent<Button>();
            item.gameObject.AddComponent<ButtonCall>().method = "Activate";
        }).gameObject;
        mode.challengeLoadoutItemPrefab = Kit.Prefab<ChallengeGUILoadoutItem>("ChallengeLoadoutItem").gameObject;
        // The subsystem item uses the same ChallengeGUILoadoutItem script as the loadout item.
        mode.challengeSubsystemItemPrefab = Kit.Prefab<ChallengeGUILoadoutItem>("ChallengeSubsystemItem").gameObject;

        Transform content = mode.content.transform;
        foreach (string m in new[] { "Easy", "Normal", "Insane" })
        {
            string modeTag = m;
            // "Easy" and "Normal" pick their own buttons; any other tag falls through to the
            // insane button.
            GameObject button = m == "Easy" ? mode.challengeEasyModeButton : m == "Normal" ? mode.challengeNormalModeButton : mode.challengeInsaneModeButton;
            button.transform.SetParent(content, false);
            button.SetActive(true);
            // The Label added here has no text set.
            Kit.Add<TextMeshProUGUI>("Label", button.transform);
            // The captured tag goes to ChallengeModeButtonPress, as "Easy", "Normal" or "Insane".
            button.AddComponent<Button>().onClick.AddListener(() => mode.ChallengeModeButtonPress(modeTag));
        }
        StartupScene.Button(content, "LeaderboardButton", mode.OpenLeaderboard);
    }

    // ---- the leaderboard panel ----

    /// <summary>The boards the panel lists: the overall and campaign boards, the four endless modes, one per challenge.</summary>
    static Leaderboard[] Boards()
    {
        // There are six fixed boards, and the sidebar groups take them in this order. For example,
        // the Endless group's first board, the one it opens, is EndlessEasy.
        List<Leaderboard> boards = new List<Leaderboard>
        {
            Board("Overall", "Overall", "Every board's points together."),
            Board("Campaign", "Campaign", "Sectors finished and orbs gathered in the story."),
            Board("EndlessEasy", "Endless: Easy", "Endless mode, easy: the best run's score."),
            Board("EndlessNormal", "Endless: Normal", "Endless mode, normal: the best run's score."),
            Board("EndlessInsane", "Endless: Insane", "Endless mode, insane: the best run's score."),
            Board("EndlessHardcore", "Endless: Hardcore", "Endless mode, hardcore: the best run's score."),
        };
        // One board per entry in ChallengeController.instance.challenges, in list order. A
        // challenge tagged "X" gives the type "ChallengeX", which the Challenges group collects by
        // its prefix.
        foreach (ChallengeController.ChallengeHolder challenge in ChallengeController.instance.challenges)
            boards.Add(Board("Challenge" + challenge.tag, "Challenge: " + challenge.name, "The best scores of the challenge's missions together."));
        return boards.ToArray();
    }

    static Leaderboard Board(string type, string title, string info)
    {
        return new Leaderboard { type = type, title = title, info = info };
    }

    static LeaderboardPanelManager BuildLeaderboard(Transform root)
    {
        // Both dictionaries are emptied first, so a rebuilt scene does not keep buttons from an
        // earlier build.
        BoardButtons.Clear();
        ModifierButtons.Clear();
        // a row of the table: a text cell per column; a player's row opens the details of that entry
        GameObject row = Kit.Prefab<LeaderboardRowItem>("LeaderboardRow", r =>
        {
            // The cell template stays hidden. The click highlight of the row's Button targets the
            // row's background graphic.
            r.cellTemplate.gameObject.SetActive(false);
            r.gameObject.AddComponent<Button>().targetGraphic = r.background;
        }).gameObject;
        GameObject subsystemItem = Kit.Prefab<LeaderboardPlayerSSItem>("LeaderboardPlayerSSItem").gameObject;
        // Computed once, and shared by p.leaderboards and the sidebar's group filters.
        Leaderboard[] boards = Boards();

        LeaderboardPanelManager panel = Kit.Add<LeaderboardPanelManager>("LeaderboardPanel", root, p =>
        {
            Transform main = p.mainPanel.transform;
            p.leaderboards = boards;
            p.leaderboardRowItemTemplate = row;
            p.sidebarRect.SetParent(main, false);
            p.leaderboardErrorPanel.transform.SetParent(main, false);
            // The error text goes inside the error panel, not beside it.
            p.leaderboardErrorText.transform.SetParent(p.leaderboardErrorPanel.transform, false);
            p.leaderboardLoadingIcon.transform.SetParent(main, false);
            p.leaderboardTitle.transform.SetParent(main, false);
            p.leaderboardHeaderHolder.SetParent(main, false);
            p.leaderboardListHolder.SetParent(main, false);

            // the player's cards: on the board, on the endless panel (its best) and on the challenge panel
            p.playerInfo = PlayerCard(main, "PlayerInfo");
            p.playerInfoEndless = PlayerCard(Endless.endlessUnlockedInfo.transform, "PlayerInfoEndless");
            p.playerInfoChallenge = PlayerCard(Challenges.challengeLBBox.transform, "PlayerInfoChallenge");
            // Only the main card opens the details popup when clicked; the endless and challenge
            // cards get no button here.
            p.playerInfo.gameObject.AddComponent<Button>().onClick.AddListener(p.OpenCurrentPlayerDetailsPopup);

            // the sidebar: a board, or a group whose dropdown lists its boards
            List<LeaderboardSidebarButton> sidebar = new List<LeaderboardSidebarButton>
            {
                SidebarButton(p, p.sidebarRect, "Overall", null),
                SidebarButton(p, p.sidebarRect, "Campaign", null),
                SidebarButton(p, p.sidebarRect, "Endless", Array.FindAll(boards, b => b.type.StartsWith("Endless"))),
                SidebarButton(p, p.sidebarRect, "Challenges", Array.FindAll(boards, b => b.type.StartsWith("Challenge"))),
            };
            p.sbButtons = sidebar.ToArray();

            // One button per entry in Modifiers, so two buttons, Top50 and Me. Each button stores
            // its modifier string and is registered in ModifierButtons under it.
            p.bottomButtons = new LeaderboardModifierButton[Modifiers.Length];
            for (int i = 0; i < Modifiers.Length; i++)
            {
                string modifier = Modifiers[i];
                p.bottomButtons[i] = Kit.Add<LeaderboardModifierButton>(modifier, main, b => b.modifier = modifier);
                Button button = p.bottomButtons[i].gameObject.AddComponent<Button>();
                button.onClick.AddListener(p.bottomButtons[i].Activate);
                ModifierButtons[modifier] = button;
            }
            StartupScene.Button(main, "InfoButton", p.OpenLeaderboardInfoPopup);
            StartupScene.Button(main, "CloseButton", p.CloseLeaderboardPanel);

            // Popup destroys the plain panel Kit made for the field and returns the new popup,
            // which replaces it. The close buttons call through LeaderboardPanelManager.instance,
            // not through p.
            p.leaderboardInfoPopup = Popup<LeaderboardInfoPopup>(p.transform, "LeaderboardInfoPopup", p.leaderboardInfoPopup,
                popup => StartupScene.Button(popup.transform, "CloseButton", () => LeaderboardPanelManager.instance.CloseLeaderboardInfoPopup()));
            p.playerDetailsPopup = Popup<LeaderboardPlayerDetailsPopup>(p.transform, "PlayerDetailsPopup", p.playerDetailsPopup, popup =>
            {
                popup.playerSSTemplate = subsystemItem;
                // The RectTransform that AddComponent returns is assigned straight to ssHolder.
                popup.ssHolder = popup.ssHolder.gameObject.AddComponent<RectTransform>();
                StartupScene.Button(popup.transform, "CloseButton", () => LeaderboardPanelManager.instance.ClosePlayerDetailsPopup());
            });
        });
        return panel;
    }

    static LeaderboardPlayerInfo PlayerCard(Transform parent, string name)
    {
        return Kit.Add<LeaderboardPlayerInfo>(name, parent);
    }

    /// <summary>A board's button (boards null), or a group's: its dropdown holds a button per board and it opens the first.</summary>
    static LeaderboardSidebarButton SidebarButton(LeaderboardPanelManager panel, Transform parent, string type, Leaderboard[] boards)
    {
        // Recursive: a group calls this again for each of its boards with null boards, parented to
        // its dropdown. Those child buttons are what get registered in BoardButtons. For example,
        // the Endless group builds four children and opens EndlessEasy when clicked.
        return Kit.Add<LeaderboardSidebarButton>(type, parent, b =>
        {
            b.type = type;
            Button button = b.gameObject.AddComponent<Button>();
            if (boards == null)
            {
                // A single-board button has no dropdown, so the dropdown object Kit made for it is
                // removed and the field is nulled.
                StartupScene.Unset(ref b.dropdown);
                button.onClick.AddListener(() => panel.SetPanelOpen(type));
                BoardButtons[type] = button;
                return;
            }
            b.dropdownButtons = new LeaderboardSidebarButton[boards.Length];
            for (int i = 0; i < boards.Length; i++)
                b.dropdownButtons[i] = SidebarButton(panel, b.dropdown.transform, boards[i].type, null);
            // An empty group, such as Challenges when there are no challenges, falls back to its
            // own type string.
            string first = boards.Length > 0 ? boards[0].type : type;
            button.onClick.AddListener(() => panel.SetPanelOpen(first));
        });
    }

    static ChallengeMissionStatusIndicator Indicator(Transform parent, string name)
    {
        // The name becomes, for example, "EasyIndicator". Complete missions show green and
        // incomplete ones gray.
        return Kit.Add<ChallengeMissionStatusIndicator>(name + "Indicator", parent, indicator =>
        {
            indicator.completeColor = Color.green;
            indicator.incompleteColor = Color.gray;
        });
    }

    /// <summary>
    /// Sets up the options screen: the layout and control scheme tables, the dropdown entries, the
    /// slider ranges, the change listeners and the buttons.
    /// </summary>
    static void SetupOptions(GUIOptionsScreen options)
    {
        options.layoutData = new[]
        {
            new GUIOptionsScreen.SubsystemLayoutData { text = "Diamond left", layout = SubsystemLayout.DiamondLeft },
            new GUIOptionsScreen.SubsystemLayoutData { text = "Diamond right", layout = SubsystemLayout.DiamondRight },
            new GUIOptionsScreen.SubsystemLayoutData { text = "Split", layout = SubsystemLayout.Split },
        };
        // Each control scheme lists the subsystem layouts it allows; for example, Joystick allows
        // only DiamondRight and Split.
        options.controlLayoutData = new[]
        {
            new GUIOptionsScreen.ControlLayoutData { text = "Touch anywhere", scheme = ControlScheme.Fullscreen, validLayouts = new[] { SubsystemLayout.DiamondLeft, SubsystemLayout.DiamondRight, SubsystemLayout.Split } },
            new GUIOptionsScreen.ControlLayoutData { text = "Joystick", scheme = ControlScheme.VirtualJoystick, validLayouts = new[] { SubsystemLayout.DiamondRight, SubsystemLayout.Split } },
            new GUIOptionsScreen.ControlLayoutData { text = "Keyboard and mouse", scheme = ControlScheme.KeyboardMouse, validLayouts = new[] { SubsystemLayout.Split, SubsystemLayout.DiamondLeft } },
        };
        // This follows the order of controlLayoutData, and the dropdown options are added in that
        // same order. So dropdown index 1 is "Joystick" and maps to VirtualJoystick.
        options.dropdownControlSchemeIndex = new[] { ControlScheme.Fullscreen, ControlScheme.VirtualJoystick, ControlScheme.KeyboardMouse };
        foreach (GUIOptionsScreen.ControlLayoutData data in options.controlLayoutData)
            options.controlSchemeDropdown.options.Add(new Dropdown.OptionData(data.text));
        options.disabledColour = Color.gray;
        options.enabledColor = Color.white;

        // Text speed runs in whole steps from 0 up to the screen's maxTextSpeedSlider. Volume runs
        // from 0 to 1.
        options.textSpeedSlider.minValue = 0;
        options.textSpeedSlider.maxValue = options.maxTextSpeedSlider;
        options.textSpeedSlider.wholeNumbers = true;
        options.audioVolume.minValue = 0f;
        options.audioVolume.maxValue = 1f;

        // These listeners throw away the new value, because the called methods take no argument.
        options.musicToggle.onValueChanged.AddListener(on => options.ToggleMusic());
        options.zoomToggle.onValueChanged.AddListener(on => options.ToggleZoom());
        options.textSpeedSlider.onValueChanged.AddListener(v => options.ChangeTextSpeed());
        options.audioVolume.onValueChanged.AddListener(v => options.ChangeAudioVolume());
        options.controlSchemeDropdown.onValueChanged.AddListener(i => options.ControlSchemeChanged());
        options.subSystemDropdown.onValueChanged.AddListener(i => options.SubsystemLayoutChanged());

        StartupScene.Button(options.transform, "ChangeQualityButton", options.ChangeQuality);
        StartupScene.Button(options.transform, "ResetButton", options.OpenConfirmResetScreen);
        StartupScene.Button(options.transform, "CloseButton", options.disableMe);
        StartupScene.Button(options.confirmResetScreen.transform, "CancelButton", options.CloseConfirmResetScreen);
    }

    static void SetupHelp(GUIHelpScreen help)
    {
        // Gray and white are the colours of unselected and selected tabs; each of the four tab
        // buttons opens its section.
        help.unselectedColour = Color.gray;
        help.selectedColor = Color.white;
        help.gameplayButton.gameObject.AddComponent<Button>().onClick.AddListener(help.OpenGameplayScreen);
        help.hudButton.gameObject.AddComponent<Button>().onClick.AddListener(help.OpenHudScreen);
        help.creditsButton.gameObject.AddComponent<Button>().onClick.AddListener(help.OpenCreditsScreen);
        help.loadoutsButton.gameObject.AddComponent<Button>().onClick.AddListener(help.OpenLoadoutsScreen);
        StartupScene.Button(help.transform, "CloseButton", help.disableMe);
    }

    /// <summary>The lootbox screen, as the main menu and the hub hold it (its clips: MothershipScene.LootboxClips).</summary>
    public static void SetupLootbox(LootboxGUI lootbox)
    {
        Transform t = lootbox.transform;
        // A doubled backslash in a regular C# string leaves a backslash and an n in the text, not
        // a line break.
        lootbox.lootboxVideoAvailable = "Watch a video\\nfor lootbox points";
        lootbox.lootboxVideoUnavailable = "No video\\navailable";
        // The string holds a <points> placeholder.
        lootbox.lootboxrewardPointsText = "+<points> Points";
        lootbox.lootboxrewardPointsTextUnavailable = "Next video in:";
        lootbox.loadAdErrorTooManyAds = "Too many ads, try later";
        lootbox.loadAdErrorNoNetwork = "No network";
        lootbox.loadAdErrorGeneric = "The video could not load";

        lootbox.bonusContentViewport.SetActive(true);
        lootbox.bonusContentViewport.AddComponent<VerticalLayoutGroup>();
        // Both prefabs are built here and kept in lootbox fields. The text prefab's default line
        // is set in advance.
        lootbox.bonusObjectPrefab = Kit.Prefab<LootboxActiveBonusPanel>("LootboxActiveBonus").gameObject;
        lootbox.bonusTextPrefab = Kit.Prefab<TextMeshProUGUI>("LootboxBonusText", text => text.text = "Open lootboxes for more bonuses").gameObject;

        lootbox.openBoxButton.SetActive(true);
        lootbox.openBoxButton.AddComponent<Button>().onClick.AddListener(lootbox.OpenLootBoxActivatePanel);
        // off until LootboxGUI.Update finds a video ready and fills its texts
        lootbox.watchVideoButton.interactable = false;
        lootbox.watchVideoButton.onClick.AddListener(lootbox.WatchRewardVideo);
        StartupScene.Button(lootbox.primaryPanel.transform, "CloseButton", lootbox.Close);
        StartupScene.Button(lootbox.primaryPanel.transform, "ObjectivesButton", lootbox.OpenObjectiveStatsPanel);

        // Each popup replaces the plain panel Kit made for its field. The buy confirmation popup
        // passes a null setup, which Popup skips.
        lootbox.openBoxPanel = Popup<LootboxGUIPopupOpenBox>(t, "OpenBoxPanel", lootbox.openBoxPanel, popup =>
        {
            popup.hiddenButton.SetActive(true);
            popup.hiddenButton.AddComponent<Button>().onClick.AddListener(popup.OpenBox);
        });
        lootbox.openedBoxPanel = Popup<LootboxGUIPopupOpenedBox>(t, "OpenedBoxPanel", lootbox.openedBoxPanel,
            popup => StartupScene.Button(popup.transform, "CloseButton", popup.Close));
        lootbox.confirmBuyPanel = Popup<LootboxGUIConfirmBuyBox>(t, "ConfirmBuyPanel", lootbox.confirmBuyPanel, null);
        lootbox.objectiveStatsPanel = Popup<LootboxGUIObjectivePanel>(t, "ObjectiveStatsPanel", lootbox.objectiveStatsPanel,
            popup => StartupScene.Button(popup.transform, "CloseButton", () => lootbox.ClosePanel(false)));
    }

    /// <summary>A popup panel with its script, hidden, replacing the plain panel Kit made for the field.</summary>
    static GameObject Popup<T>(Transform parent, string name, GameObject kitPanel, Action<T> setup) where T : Component
    {
        // The old panel is destroyed immediately, so the new popup is the only object left under
        // the field's name.
        UnityEngine.Object.DestroyImmediate(kitPanel);
        T popup = Kit.Add<T>(name, parent, p =>
        {
            // RectTransform, Animator and CanvasGroup are added before setup runs, so the setup
            // callback can rely on them.
            p.gameObject.AddComponent<RectTransform>();
            p.gameObject.AddComponent<Animator>();
            p.gameObject.AddComponent<CanvasGroup>();
            setup?.Invoke(p);
        });
        // Returned hidden, as the GameObject that the caller stores back into the panel field.
        popup.gameObject.SetActive(false);
        return popup.gameObject;
    }

    /// <summary>Removes the object Kit made for a reference the scene leaves empty.</summary>
    static void Unset<T>(ref T field) where T : Component
    {
        // The check uses Unity's overloaded null comparison. The whole GameObject is destroyed,
        // and the field is cleared through ref in either case.
        if (field != null) UnityEngine.Object.DestroyImmediate(field.gameObject);
        field = null;
    }
}
