/*
 * Checks the level's debug tools against a development build, which the constructor switches on
 * before any test enters the level. Each test flies into level one through Fly, except the wave
 * test, which passes an extra flag. It then drives the tools with Press or a HUD click and asserts
 * on time scale, the HUD, the camera, the loadout or the resources. The last two tests turn the
 * build flag off to show the tools are absent, then use the fifty-thousand button.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 24: the level's debug tools in a development build, each on its key, the FPS counter and the HUD's
    /// cheat button; none of them in a player's build.</summary>
    public class DebugToolTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the flag on; a test
        /// that clears it must do so before entering the level.
        /// </summary>
        public DebugToolTests() { EngineHost.DevelopmentBuild = true; }

        static void Fly() { LevelWorld.EnterLevel(null, "introTold"); }

        /// <summary>The key down for one frame, then up.</summary>
        static void Press(KeyCode key)
        {
            // The key stays down for exactly one Step and is released afterwards, so scripts see
            // it pressed during that single frame.
            Input.PressKey(key);
            EngineHost.Step();
            Input.ReleaseKey(key);
        }

        [Fact]
        public void DebugTools_SlowMoKeysSlowTheGameDown()
        {
            Fly();
            Press(KeyCode.Alpha5);
            // The reading is taken after the press, so the 60 frames run entirely at the halved
            // scale: with a 1/60 s FrameTime, 60 × 1/60 × 0.5 = 0.5 s of game time.
            float before = Time.time;
            EngineHost.Run(60);

            Assert.Equal(0.5f, Time.timeScale);
            Assert.Equal(0.5f, Time.time - before, 3);

            Press(KeyCode.Alpha0);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheFpsCounterSettlesOnTheFrameTime()
        {
            Fly();
            FPSCounter counter = Object.FindObjectOfType<FPSCounter>();

            EngineHost.Run(120);

            // This reflects on the private instance field deltaTime; if that field is renamed,
            // GetField returns null and the test fails before asserting.
            float smoothed = (float)typeof(FPSCounter).GetField("deltaTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(counter);
            // After 120 frames of constant length, the smoothed value must match the fixed frame
            // time to four decimals.
            Assert.Equal(EngineHost.FrameTime, smoothed, 4);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheCameraPullUpKeyHidesTheHudAndLiftsTheCameraInSlowMotion()
        {
            Fly();
            CameraFollow follow = Object.FindObjectOfType<CameraFollow>();
            Transform camera = Camera.main.transform;
            float z = camera.localPosition.z;

            Press(KeyCode.Space);
            EngineHost.Run(Frames(10.5f));

            Assert.False(GuiController.report.gameObject.activeSelf);
            Assert.False(follow.enabled);
            Assert.Equal(0.5f, Time.timeScale);
            // The camera has moved 20 units down its local z axis, to two decimals, while its
            // follow script is off.
            Assert.Equal(z - 20f, camera.localPosition.z, 2);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheHudKeyHidesTheHudOverAResourceFieldAndShowsItAgain()
        {
            Fly();
            Press(LevelScene.HudKey);
            // An extra frame passes after the press before the HUD is checked.
            EngineHost.Step();
            Assert.False(GuiController.report.gameObject.activeSelf);
            Assert.True(Object.FindObjectsOfType<Resource>().Length > 500);

            Press(LevelScene.HudKey);
            Assert.True(GuiController.report.gameObject.activeSelf);
            Assert.True(Object.FindObjectOfType<CameraFollow>().enabled);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheWaveKeyLaunchesTheWaveAtOnce()
        {
            // The extra flag brings the level to a state where the first wave exists but has not
            // yet spawned anyone.
            LevelWorld.EnterLevel(null, "introTold", "enemiesArrived");
            ThreatWave wave = LevelScene.Spawner.waves[0];
            Assert.Equal(0, wave.currentEnemies);

            Press(LevelScene.WaveKey);
            EngineHost.Step();
            Assert.True(wave.currentEnemies > 0);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheWeaponSwapKeyFitsTheNextLoadout()
        {
            Fly();
            Press(LevelScene.WeaponSwapKey);
            EngineHost.Run(Frames(1f));

            // The loadout after the laser puts Missile1 on the first hardpoint and replaces the
            // laser turret with a missile turret.
            Assert.Equal(WeaponType.Missile1, ShipController.control.GetHardpointData(GameData.HardpointTags[0]).currentWeaponType);
            Assert.NotNull(LevelScene.Ship.GetComponentInChildren<MissileTurret>());
            Assert.Null(LevelScene.Ship.GetComponentInChildren<LaserTurret>());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheLicenceReadoutOnlyShowsTheLicence()
        {
            Fly();
            EngineHost.Step();
            Assert.Equal("Adfree bool: False, haslicense bool: False", LevelScene.LicenceReadout.text.text);
            Assert.False(ShipController.control.hasLicense);
        }

        [Fact]
        public void APlayersBuildHoldsNoDebugTools()
        {
            EngineHost.DevelopmentBuild = false;
            Fly();
            Assert.Null(Object.FindObjectOfType<CameraPullUp>());
            Assert.Null(Object.FindObjectOfType<SlowMoController>());
            Assert.Null(Object.FindObjectOfType<WeaponSwapInGame>());
            Assert.Null(Object.FindObjectOfType<DebugLicense>());
            // Transform.Find only looks at the report's direct children by name, so this checks
            // the button was never created.
            Assert.Null(GuiController.report.transform.Find("AddFiftyThousandButton"));
        }

        [Fact]
        public void TheFiftyThousandButtonAddsToTheLevelsCollectedResources()
        {
            Fly();
            LevelData level = ShipController.control.FindLevelDataByTag(GameData.LevelOneTag);
            int collected = level.resourcesCollected;

            // Click returns whether the button took the click; the resources are checked without
            // stepping a frame.
            Assert.True(EventSystem.Click(LevelScene.AddFiftyThousandButton.gameObject));

            Assert.Equal(collected + 50000, level.resourcesCollected);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
