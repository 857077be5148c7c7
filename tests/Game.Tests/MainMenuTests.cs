/*
 * Tests the main menu's news ticker, its sign-in and cloud-save buttons, and the leaderboard
 * panel's back-key handling against a StarlostServer created and started for each test. Some tests
 * load scene 0 and let the start-up scene hand over to the menu. Others build only a
 * ShipController and a MenuMessage with Kit.Add and step the engine by hand. The constructor
 * starts the server before any test body runs. Dispose clears the static base URLs that tests
 * point at it, tears down the engine, then stops the server.
 */
using System;
using Starlost.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 2, the main menu's news message (MenuMessage) fetched from the server stand-in.</summary>
    public class MainMenuTests : EngineTest, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server.
        /// </summary>
        readonly StarlostServer server;
        /// <summary>
        /// Set by AddShip; in the news-kind test it is replaced and destroyed on each case.
        /// </summary>
        ShipController ship;

        public MainMenuTests()
        {
            server = new StarlostServer();
            // Tests read the server's addresses from BaseUrl and the News*Url properties after
            // this call rather than building them from a port.
            server.Start(0);
        }

        /// <summary>
        /// Declared with new, and IDisposable is listed again on the class, so the interface call
        /// lands here; this method then calls base.Dispose itself.
        /// </summary>
        public new void Dispose()
        {
            // These statics outlive the test instance, so a later test would otherwise still use
            // the URLs of a server that is already stopped.
            StartupScene.LeaderboardBaseUrl = null;
            MainMenuScene.NewsBaseUrl = null;
            base.Dispose();
            // Stopped last, after the engine teardown has run.
            server.Stop();
        }

        /// <summary>The saved game: levelTwo is closed once levelOneB, the other branch, is finished.</summary>
        void AddShip(long resources, bool levelTwoLocked)
        {
            // Added only when no instance exists yet, because the news-kind test calls AddShip
            // once per case.
            if (LootboxController.instance == null) Kit.Add<LootboxController>("LootboxController");
            ship = Kit.Add<ShipController>("ShipController", null, s =>
            {
                s.Resources = resources;
                // levelTwoLocked is stored as levelOneB's finishedLevel. Passing true finishes
                // levelOneB, and levelTwo, marked lockedWhenLevelFinished with lockedOtherLevel
                // levelOneB, then counts as closed.
                s.levelData = new[]
                {
                    new LevelData { leveltag = "levelOne", unlocked = true, finishedLevel = true },
                    new LevelData { leveltag = "levelOneB", unlocked = true, finishedLevel = levelTwoLocked },
                    new LevelData { leveltag = "levelTwo", lockedWhenLevelFinished = true, lockedOtherLevel = "levelOneB" },
                };
            });
        }

        MenuMessage AddMessage()
        {
            MenuMessage message = Kit.Add<MenuMessage>("MenuMessage", null, m =>
            {
                // Each of the three news kinds has its own URL; the component picks one of them
                // from the ship's state.
                m.messageURLFirstRun = server.NewsFirstRunUrl;
                m.messageURLNormal = server.NewsNormalUrl;
                m.messageURLhacker = server.NewsHackerUrl;
            });
            // One frame lets the new component start its fetch before callers wait on loaded.
            EngineHost.Step();
            return message;
        }

        [Fact]
        public void MainMenuNews()
        {
            // A later run of the game goes through the start-up scene to the main menu.
            PlayerPrefs.SetInt("QualitySet", 1);
            // Both statics are set before the scene loads so the start-up and menu scenes read
            // this server's address.
            StartupScene.LeaderboardBaseUrl = server.BaseUrl;
            MainMenuScene.NewsBaseUrl = server.BaseUrl;
            // Registers the scene list so that index 0 in LoadScene resolves.
            Scenes.Register();
            SceneManager.LoadScene(0);
            // Frames(0.5f) is the frame budget for reaching MainMenu3; RunUntil returns false if
            // it runs out first.
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu3", Frames(0.5f)));
            MenuMessage message = MainMenuScene.Message;

            Assert.True(HostWaits.Until(() => message.loaded));
            // With the quality preference already set, the normal kind is expected, both as the
            // URL used and as the text shown.
            Assert.Equal(server.NewsNormalUrl, message.messageUrl);
            Assert.Equal(server.NewsNormal, message.messageTextItem.text);
            Assert.True(message.messageContainer.gameObject.activeSelf);

            // It scrolls as a ticker.
            EngineHost.Run(Frames(1f));
            // After one second of frames the ticker has moved, but only partway; the range leaves
            // room for frame timing.
            Assert.InRange(message.messageContainer.horizontalNormalizedPosition, 0.05f, 0.2f);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheMenuShowsTheSignInAndSignsOutOnlyWhenAsked()
        {
            // first run: Google Play signs the player in while the quality screen waits
            StartupScene.LeaderboardBaseUrl = server.BaseUrl;
            MainMenuScene.NewsBaseUrl = server.BaseUrl;
            Scenes.Register();
            SceneManager.LoadScene(0);
            // Half a second of frames gives sign-in time to finish before the quality buttons are
            // clicked.
            EngineHost.Run(Frames(0.5f));
            Assert.True(PlaystoreHandler.instance.LoggedIn());
            EventSystem.Click(StartupScene.HighQualityButton.gameObject);
            EventSystem.Click(StartupScene.StartButton.gameObject);
            // Two frames let the main menu scene come up so MainMenuScene.Menu is set.
            EngineHost.Run(2);
            MainMenuGui menu = MainMenuScene.Menu;
            Assert.True(menu.loggedInButton.activeSelf);
            Assert.False(menu.loggedOutButton.activeSelf);

            // Click returns false if nothing handled it, so the Assert also checks that the button
            // is live.
            Assert.True(EventSystem.Click(MainMenuScene.SignOutButton.gameObject));
            Assert.True(menu.loggedOutButton.activeSelf);
            // signed out, Google Play keeps no cloud save
            Assert.True(EventSystem.Click(MainMenuScene.CloudSaveButton.gameObject));
            EngineHost.Run(2);
            Assert.True(menu.cloudFailurePanel.activeSelf);
            // The failure panel shows and no snapshot is written.
            Assert.Empty(GooglePlaySavedGamesManager.StoredSnapshotNames());

            // signing in blocks the cloud buttons until Google Play answers
            Assert.True(EventSystem.Click(MainMenuScene.SignInButton.gameObject));
            // The blocker shows on the click itself, and one step later the answer has cleared it.
            Assert.True(menu.cloudFunctionBlocker.activeSelf);
            EngineHost.Step();
            Assert.False(menu.cloudFunctionBlocker.activeSelf);
            Assert.True(menu.loggedInButton.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheBackKeyClosesTheLeaderboardsPopupThenThePanel()
        {
            // Only the leaderboard URL is needed here; LevelWorld.MainMenu opens the menu without
            // going through the start-up scene.
            StartupScene.LeaderboardBaseUrl = server.BaseUrl;
            LevelWorld.MainMenu();
            LeaderboardPanelManager board = MainMenuScene.Leaderboard;
            Assert.True(EventSystem.Click(MainMenuScene.LeaderboardButton.gameObject));
            // The info popup is opened directly, so it sits above the main panel for the first
            // Escape press.
            board.OpenLeaderboardInfoPopup();
            EngineHost.Step();
            // each press closes the top one, which leaves with its exit clip
            foreach (GameObject panel in new[] { board.leaderboardInfoPopup, board.mainPanel })
            {
                Assert.True(panel.activeSelf);
                Input.PressKey(KeyCode.Escape);
                EngineHost.Step();
                Input.ReleaseKey(KeyCode.Escape);
                // 0.6 seconds of frames cover the exit clip before the panel is expected to be
                // inactive.
                EngineHost.Run(Frames(0.6f));
                Assert.False(panel.activeSelf);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// The threshold lies between 1000000000, which is normal, and 1000000001, which is hacker.
        /// The first case has 2000000000 RU yet expects first-run news because levelTwo is locked,
        /// so the first-run check wins over the resource check.
        /// </summary>
        [Fact]
        public void NewsKindFollowsTheFirstRunAndTheHackerThreshold()
        {
            (long resources, bool levelTwoLocked, string expected)[] cases =
            {
                (2000000000, true, server.NewsFirstRun),
                (1000000000, false, server.NewsNormal),
                (1000000001, false, server.NewsHacker),
            };
            foreach (var c in cases)
            {
                AddShip(c.resources, c.levelTwoLocked);
                MenuMessage message = AddMessage();
                Assert.True(HostWaits.Until(() => message.loaded));
                Assert.Equal(c.expected, message.messageTextItem.text);
                // Both are destroyed at once so the next case's Kit.Add and lookups see only that
                // case's objects.
                UnityEngine.Object.DestroyImmediate(message.gameObject);
                UnityEngine.Object.DestroyImmediate(ship.gameObject);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void NoNewsLeavesTheTickerHidden()
        {
            AddShip(0, false);
            // Set after AddShip with 0 RU, so the normal kind is chosen and its text is empty.
            server.NewsNormal = "";
            MenuMessage empty = AddMessage();
            // Its normal URL is not one of the server's, so its fetch ends without loading.
            MenuMessage unreachable = Kit.Add<MenuMessage>("MenuMessage", null, m => m.messageURLNormal = "http://127.0.0.1:1/in-game/message/normal");
            EngineHost.Step();

            // Waits for both fetch coroutines to end rather than for loaded, which the asserts
            // below expect to stay false.
            Assert.True(HostWaits.Until(() => HostWaits.RunningCoroutines(empty).Count == 0 && HostWaits.RunningCoroutines(unreachable).Count == 0));
            Assert.False(empty.loaded);
            Assert.False(empty.messageContainer.gameObject.activeSelf);
            Assert.False(unreachable.loaded);
            Assert.False(unreachable.messageContainer.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
