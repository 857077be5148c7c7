using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 14: challenges: a mission's victory rule won (reward, personal best) or a defeat rule lost
    /// (ChallengeController, ChallengeModeGUI, ChallengeVictory and the rules), each rule in a challenge of the start's
    /// played as a player plays it: scouts destroyed, RU mined, the race flown, damage dealt; and one lost by doing nothing.</summary>
    public class ChallengeTests : EngineTest
    {
        static ChallengeModeGUI Gui { get { return ChallengeScene.Gui; } }
        static ChallengeController.ChallengeMissionHolder Mission { get { return ChallengeController.instance.GetCurrentMission(); } }

        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        /// <summary>Waits for the mission to load, starts it, and waits for its rules to show on the HUD.</summary>
        static void Launch()
        {
            Assert.True(EngineHost.RunUntil(() => Gui.launchChallengeButton.activeInHierarchy, Frames(5f)));
            Tap(ChallengeScene.LaunchButton);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(EngineHost.RunUntil(() => GuiController.report.infoReadOut.text != string.Empty, Frames(3f)));
        }

        /// <summary>The end popup's button, once the popup has come up.</summary>
        static void TapOnPopup(Component button)
        {
            Assert.True(EngineHost.RunUntil(() => Gui.challengeCompletePopup.activeSelf, Frames(3.5f)));
            Tap(button);
        }

        /// <summary>An object of the mission's items as loaded into the level (a copy of the mission prefab's).</summary>
        static Transform Item(string name)
        {
            foreach (Transform t in ChallengeScene.SpawnPoint.GetComponentsInChildren<Transform>(true))
                if (t.name == name) return t;
            return null;
        }

        static bool Finished(string title) { return Gui.challengePopupTitle.text == title; }

        const string Won = "CHALLENGE COMPLETE";

        [Fact]
        public void Challenges()
        {
            LevelWorld.Challenge("Easy");
            Assert.True(ChallengeController.instance.insideChallenge);
            // the mission's fixed loadout is on the ship
            Assert.Equal(WeaponType.Missile1, ShipController.control.GetHardpointData(GameData.HardpointTags[1]).currentWeaponType);
            long ru = ShipController.control.Resources;
            int cores = LootboxController.instance.RespawnCores;

            Launch();
            Assert.Contains("Destroy 2 scout ships", GuiController.report.infoReadOut.text);
            // the scouts come; the ship's weapons destroy them: the mission is won
            Assert.True(EngineHost.RunUntil(() => Finished(Won), Frames(30f)));
            Assert.Equal(ru + Mission.RUReward, ShipController.control.Resources);
            Assert.Equal(cores + Mission.NanoReward, LootboxController.instance.RespawnCores);
            Assert.True(Mission.completed);
            Assert.True(Mission.scoreAchieved > 0f);
            Assert.Equal(2, Mission.enemyKills);
            Assert.True(Gui.rewardButton.activeSelf);
            Assert.False(Gui.retryButton.activeSelf);
            TapOnPopup(ChallengeScene.RewardButton);
            EngineHost.Step();
            Assert.Equal(ChallengeScene.MainMenuSceneName, SceneManager.GetActiveScene().name);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WinningAgainGivesNoSecondRewardAndKeepsTheBestScore()
        {
            LevelWorld.Challenge("Easy");
            Launch();
            Assert.True(EngineHost.RunUntil(() => Finished(Won), Frames(30f)));
            float best = Mission.scoreAchieved;
            long ru = ShipController.control.Resources;
            int cores = LootboxController.instance.RespawnCores;
            TapOnPopup(ChallengeScene.RewardButton);
            EngineHost.Run(2);

            // the next visit: the mission is won again, slower
            LevelWorld.Challenge("Easy");
            Assert.True(Mission.completed);
            Assert.Equal(best, Mission.scoreAchieved);
            Launch();
            Assert.Equal(2, Mission.attempts);
            CombatController.combatcontroller.SetCloakedStatus(true);
            EngineHost.Run(Frames(20f));
            CombatController.combatcontroller.SetCloakedStatus(false);
            Assert.True(EngineHost.RunUntil(() => Finished(Won), Frames(30f)));
            Assert.True(Mission.score < best);
            Assert.Equal(best, Mission.scoreAchieved);
            Assert.Equal(ru, ShipController.control.Resources);
            Assert.Equal(cores, LootboxController.instance.RespawnCores);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LosingTheShipFailsTheMissionAndRetryStartsItAgain()
        {
            LevelWorld.Challenge("Easy");
            long ru = ShipController.control.Resources;
            Launch();
            CombatController.combatcontroller.deductHealth(1000000, Vector3.zero);
            Assert.True(EngineHost.RunUntil(() => Finished(ChallengeModeGUIFailure), Frames(1f)));
            Assert.True(Gui.retryButton.activeSelf);
            Assert.False(Gui.rewardButton.activeSelf);
            Assert.True(Gui.hintBlock.activeSelf);
            Assert.Equal("Hint: Keep moving.", Gui.hintText.text);
            Assert.False(Mission.completed);
            Assert.Equal(ru, ShipController.control.Resources);
            // a challenge ends through its rule: the story's death screen does not open
            EngineHost.Run(Frames(2.5f));
            Assert.False(GuiController.report.DeathScreenGO.activeSelf);
            TapOnPopup(ChallengeScene.RetryButton);
            Assert.False(CombatController.combatcontroller.IsPlayerDead());
            Assert.Equal(ShipController.control.ShipHealth(), ShipController.control.gameHealth);
            Assert.Equal(2, Mission.attempts);
            Assert.True(EngineHost.RunUntil(() => GuiController.report.infoReadOut.text.Contains("Destroy 2 scout ships"), Frames(5f)));
            Assert.True(EngineHost.RunUntil(() => Finished(Won), Frames(30f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        const string ChallengeModeGUIFailure = "CHALLENGE FAILED - YOU SUCK";

        /// <summary>A finger held on the screen over a world point (the camera follows the ship) until the ship is within
        /// the distance of it, then lifted.</summary>
        static void FlyTo(Vector3 world, float within)
        {
            Transform ship = SetStaticShipObject.shipTransformCache;
            TouchPhase phase = TouchPhase.Began;
            for (int i = 0; i < Frames(15f) && Vector3.Distance(ship.position, world) >= within; i++, phase = TouchPhase.Moved)
            {
                Input.SetTouches(new Touch { fingerId = 0, position = LevelWorld.ScreenPoint(world), phase = phase });
                EngineHost.Step();
            }
            Input.SetTouches(new Touch { fingerId = 0, position = LevelWorld.ScreenPoint(world), phase = TouchPhase.Ended });
            EngineHost.Step();
            Assert.True(Vector3.Distance(ship.position, world) < within + 2f, "ship at " + ship.position);
        }

        [Fact]
        public void AMissionIsLostByDoingNothingUntilItsTimeRunsOut()
        {
            LevelWorld.Challenge("Easy", null, GameData.ProspectorTag);
            float limit = ChallengeScene.ProspectorSeconds[0];
            Launch();
            Assert.Equal("5,000 RU remaining", GuiController.report.infoReadOut.text);

            // nobody mines: the last seconds show on the popup timer, then the time is out
            EngineHost.Run(Frames(limit - 3f));
            Assert.False(Finished(Won) || Finished(ChallengeModeGUIFailure));
            Assert.True(Gui.timerPopupMessage.activeSelf);
            Assert.True(EngineHost.RunUntil(() => Finished(ChallengeModeGUIFailure), Frames(4f)));
            Assert.True(ChallengeController.instance.counter > limit);
            Assert.False(Mission.completed);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void MiningTheFieldFillsTheHoldInTimeAndWinsTheProspectingMission()
        {
            LevelWorld.Challenge("Easy", null, GameData.ProspectorTag);
            Launch();
            // the mission's loadout mines and tractors; a finger held on each asteroid of its field in turn
            for (int mined = 1; !Finished(Won); mined++)
            {
                Asteroid rock = CombatWorld.Active<Asteroid>().Where(a => !a.isdead).OrderBy(a => a.transform.position.magnitude).First();
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(rock.transform.position));
                Input.PressMouseButton(0);
                Assert.True(EngineHost.RunUntil(() => rock.isdead, Frames(10f)));
                Input.ReleaseMouseButton(0);
                Assert.True(EngineHost.RunUntil(() => ShipController.control.gameResources == mined * ChallengeScene.AsteroidRU, Frames(20f)));
                EngineHost.Run(3);
                if (mined == 1) Assert.Equal("2,500 RU remaining", GuiController.report.infoReadOut.text);
            }
            Assert.Equal(ChallengeScene.ProspectorRU[0], ShipController.control.gameResources);
            Assert.Equal(ChallengeScene.ProspectorRU[0], Mission.resourcesGathered);
            Assert.True(Mission.completed);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheRaceIsWonByFlyingThroughTheCheckpointToTheFinish()
        {
            LevelWorld.Challenge("Easy", null, GameData.RaceTag);
            Launch();
            Assert.Equal("1 checkpoints remain", GuiController.report.infoReadOut.text);
            GameObject checkpointBeacon = Item("Checkpoint").Find("Beacon").gameObject, finishBeacon = Item("Finish").Find("Beacon").gameObject;

            // straight to the finish: not won, the checkpoint comes first
            FlyTo(ChallengeScene.RaceFinish, 4f);
            EngineHost.Run(5);
            Assert.False(Finished(Won));
            Assert.False(finishBeacon.activeSelf);

            // through the checkpoint: its beacon out, the finish's lit
            FlyTo(ChallengeScene.RaceCheckpoint, 2f);
            Assert.Equal("0 checkpoints remain", GuiController.report.infoReadOut.text);
            Assert.False(checkpointBeacon.activeSelf);
            Assert.True(finishBeacon.activeSelf);
            Assert.False(Finished(Won));

            FlyTo(ChallengeScene.RaceFinish, 5f);
            Assert.True(EngineHost.RunUntil(() => Finished(Won), 3));
            Assert.True(ChallengeController.instance.counter < ChallengeScene.RaceSeconds[0]);
            Assert.True(Mission.distanceTravelled > 0f);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DamageDealtToTheCapitalShipWinsTheDemolitionMission()
        {
            LevelWorld.Challenge("Easy", null, GameData.DemolitionTag);
            Launch();
            // the capital ship comes out of the guns' range, as do its turrets' shots: no damage either way
            EngineHost.Run(Frames(3f));
            CapitalShip capital = CombatWorld.Active<CapitalShip>().Single();
            float shield = ShipController.control.gameShield;
            Assert.Equal(0, Mission.damageDealt);
            Assert.Equal("Deal 1,500 damage to the capital ship and its escort", GuiController.report.infoReadOut.text);

            // closing in: its turrets fire on the ship, the ship's guns on it, every hit counted
            FlyTo(capital.transform.position, 13f);
            Assert.True(EngineHost.RunUntil(() => Mission.damageDealt > 0 && ShipController.control.gameShield < shield, Frames(5f)));
            Assert.True(EngineHost.RunUntil(() => Finished(Won), Frames(30f)));
            Assert.True(Mission.damageDealt >= ChallengeScene.DemolitionDamage[0]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
