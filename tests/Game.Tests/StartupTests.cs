using System;
using System.IO;
using Starlost.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 1, start-up: the quality screen on the first run (QualityStartupGUI), straight to the main menu later.</summary>
    public class StartupTests : EngineTest, IDisposable
    {
        // The start-up scene's leaderboard client and the main menu's news talk to it.
        readonly StarlostServer server;

        public StartupTests()
        {
            server = new StarlostServer();
            server.Start(0);
            StartupScene.LeaderboardBaseUrl = server.BaseUrl;
            MainMenuScene.NewsBaseUrl = server.BaseUrl;
        }

        public new void Dispose()
        {
            StartupScene.LeaderboardBaseUrl = null;
            MainMenuScene.NewsBaseUrl = null;
            base.Dispose();
            server.Stop();
        }

        static QualityStartupGUI Gui { get { return StartupScene.Gui; } }

        static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

        /// <summary>Unity starts the game: scene 0 loads, then its scripts start.</summary>
        static void Launch()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            EngineHost.Step();
            EngineHost.Step();
        }

        [Fact]
        public void StartUp()
        {
            Launch();

            // First run: the quality choice is shown and the game waits on it.
            EngineHost.Run(Frames(1f));
            Assert.Equal("Startup", ActiveScene);
            Assert.True(Gui.qualityCanvas.enabled);
            Assert.False(Gui.LoadingScreen.activeSelf);
            Assert.False(Gui.startButton.activeSelf);
            // a player's build: no FPS counter on the start-up screen
            Assert.Null(UnityEngine.Object.FindObjectOfType<FPSCounter>());

            Assert.True(EventSystem.Click(StartupScene.HighQualityButton.gameObject));
            Assert.Equal("High Quality", Gui.qualityText.text);
            Assert.True(Gui.startButton.activeSelf);
            Assert.True(EventSystem.Click(StartupScene.StartButton.gameObject));
            EngineHost.Step();
            Assert.Equal("MainMenu3", ActiveScene);
            Assert.Equal(1, QualitySettings.GetQualityLevel());

            // The choice is in the data folder: a new run reads it back and goes straight to the main menu.
            EngineHost.Reset();
            EngineHost.DataPath = dataFolder;
            Assert.Equal(1, PlayerPrefs.GetInt("QualitySet", -1));
            Assert.Equal(1f, PlayerPrefs.GetFloat("GameVolume", -1f));
            Assert.Equal(1920, PlayerPrefs.GetInt("screenNativeWidth"));

            Launch();
            Assert.True(Gui.LoadingScreen.activeSelf);
            Assert.False(Gui.qualityCanvas.enabled);
            Assert.True(EngineHost.RunUntil(() => ActiveScene == "MainMenu3", Frames(0.2f)));
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void QualityDecidesTheRenderResolution()
        {
            Launch();

            // Extreme keeps the device's own resolution.
            Gui.ExtremeQuality();
            Gui.LaunchGame();
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(1920, Screen.width);
            Assert.Equal(1080, Screen.height);

            // Low on a 16:9 display renders at 720p.
            Gui.LowQuality();
            Gui.LaunchGame();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ChangeQualityInTheOptionsAsksAgainAtStartUp()
        {
            PlayerPrefs.SetInt("QualitySet", 1);
            PlayerPrefs.Save();
            Launch();
            Assert.True(EngineHost.RunUntil(() => ActiveScene == "MainMenu3", Frames(0.2f)));

            MainMenuScene.Options.ChangeQuality();
            Assert.DoesNotContain("QualitySet", File.ReadAllText(Path.Combine(dataFolder, "PlayerPrefs.txt")));
            EngineHost.Step();
            Assert.Equal("Startup", ActiveScene);
            EngineHost.Run(Frames(0.5f));
            Assert.True(Gui.qualityCanvas.enabled);
            Assert.False(Gui.LoadingScreen.activeSelf);
            Assert.Equal("Startup", ActiveScene);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
