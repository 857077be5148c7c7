using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level progression: level one's end unlocks sector two (UnlockNextLevel) and saves the story
    /// (StoryCheckpoint), so its flags outlast a restart; the mothership's dock (MothershipDock) moves the hold into
    /// RU, kept once back at the hub; a level whose scene is not in the build is not loaded.</summary>
    public class ProgressionTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }

        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        [Fact]
        public void FinishingLevelOneOpensSectorTwoOnTheMap()
        {
            LevelWorld.EnterLevel(null, "introTold");
            Assert.False(Ship.IsLevelUnlocked(GameData.LevelTwoTag));
            StoryController.controller.setFlagByTag("levelComplete", true);
            EngineHost.Run(2);
            Assert.True(Ship.IsLevelUnlocked(GameData.LevelTwoTag));

            Tap(LevelScene.ReturnToBase);
            EngineHost.Run(3);
            Tap(MothershipScene.MapButton);
            Tap(MothershipScene.DestinationPoint(GameData.LevelTwoTag));
            Assert.Equal("PURCHASE WARP", MothershipScene.WarpPanel.warpText.text);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheFinishedLevelsStoryAndTheUnlockOutlastARestart()
        {
            LevelWorld.EnterLevel(null, "introTold", "firstAsteroidMined", "enemiesArrived", "enemiesDefeated");
            StoryController.controller.setFlagByTag("levelComplete", true);
            EngineHost.Run(2);
            Assert.True(File.Exists(Path.Combine(dataFolder, "StoryState.dat")));

            // the player quits and plays level one again: its story is done, nothing is told
            ProgressionWorld.Restart(dataFolder);
            LevelWorld.Startup();
            Assert.True(Ship.IsLevelUnlocked(GameData.LevelTwoTag));
            LevelWorld.NewGame(GameData.LevelOneTag);
            Assert.True(LevelWorld.Flag("levelComplete").set);
            Assert.True(LevelWorld.Flag("introTold").set);
            Assert.False(EngineHost.RunUntil(() => StoryController.controller.BusyWithStory(), Frames(2f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AFuelDockRefuelsAndRepairsButKeepsTheHoldAndABossFightKeepsItToo()
        {
            CombatWorld.StartFight();
            long bank = Ship.Resources;
            Ship.gameResources = 2500;
            Ship.gameCargo = 150f;
            Ship.gameFuel = 1000f;
            Ship.gameHealth = 500f;

            // parked in a dock chosen for fuel only
            LevelScene.Dock.resourceDock = false;
            LevelScene.Ship.transform.position = LevelScene.Dock.transform.position;
            EngineHost.Run(Frames(1f));
            Assert.True(Ship.gameFuel > 1000f);
            Assert.True(Ship.gameHealth > 500f);
            Assert.Equal(2500, Ship.gameResources);

            // a dock for both, during a boss fight: refuelled, not repaired, the hold kept
            LevelScene.Dock.resourceDock = true;
            CombatController.combatcontroller.bossMode = true;
            float health = Ship.gameHealth;
            EngineHost.Run(Frames(1f));
            Assert.Equal(2500, Ship.gameResources);
            Assert.Equal(health, Ship.gameHealth, 1f);

            // the fight over, the hold goes into RU; out of the dock the fuel burns again
            CombatController.combatcontroller.bossMode = false;
            Assert.True(EngineHost.RunUntil(() => Ship.gameResources == 0, Frames(2f)));
            Assert.Equal(bank + 2500, Ship.Resources);
            LevelScene.Ship.transform.position = LevelScene.ShipStart;
            EngineHost.Run(2);
            float fuel = Ship.gameFuel;
            EngineHost.Run(Frames(1f));
            Assert.True(Ship.gameFuel < fuel);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheRUUnloadedAtTheDockIsKeptOnceBackAtTheHub()
        {
            LevelWorld.EnterLevel(null, "introTold");
            StoryController.controller.setFlagByTag("levelComplete", true);
            EngineHost.Run(2);
            Ship.gameResources = 2500;
            LevelScene.Ship.transform.position = LevelScene.Dock.transform.position;
            Assert.True(EngineHost.RunUntil(() => Ship.gameResources == 0, Frames(3f)));
            long ru = Ship.Resources;
            Tap(LevelScene.ReturnToBase);
            EngineHost.Run(3);

            // the player quits at the hub and starts again
            ProgressionWorld.Restart(dataFolder);
            LevelWorld.Startup();
            Assert.Equal(ru, Ship.Resources);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ALevelWhoseSceneIsNotInTheBuildIsNotLoadedAndTheGameStaysWhereItIs()
        {
            LevelWorld.Startup();
            Scene here = SceneManager.GetActiveScene();
            Ship.FindLevelDataByTag(GameData.LevelTwoTag).levelResource = "Level3";
            Ship.StartCoroutine(Ship.NewGame(GameData.LevelTwoTag));
            EngineHost.Run(5);
            Assert.Equal(here, SceneManager.GetActiveScene());
            Assert.Contains(UnityEngine.Debug.Lines, l => l.Contains("Scene 'Level3' couldn't be loaded"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
