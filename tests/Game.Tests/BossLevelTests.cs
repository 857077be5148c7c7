using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level two, the boss level ("Level2"): its story wakes Yama, then Anubis once Yama is down; each takes a
    /// health bar from the HUD (GuiController.GetFreeObjectiveSlider) and fights until the ship's weapons kill it; the
    /// last death ends the level. The told intro is saved on its own (StoryIndividualFlagCheckpoint).</summary>
    public class BossLevelTests : EngineTest
    {
        /// <summary>Start-up, then level two (opened and its warp bought, as the hub leaves it) loaded as the game loads it.</summary>
        static void EnterLevelTwo()
        {
            if (ShipController.control == null) LevelWorld.Startup();
            LevelData level = ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag);
            level.unlocked = level.purchased = true;
            LevelWorld.NewGame(GameData.LevelTwoTag);
        }

        static bool Dead(BossBase boss) { return boss == null; }

        [Fact]
        public void LevelTwoIsTheBossLevelItsBossesFoughtInTurnToItsEnd()
        {
            EnterLevelTwo();
            Assert.Equal(GameData.LevelTwoScene, SceneManager.GetActiveScene().name);
            Assert.Equal(GameData.LevelTwoTag, LevelController.levelcontroller.levelTag);
            Assert.Equal(LevelData.LevelType.boss, ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).levelType);
            Yama yama = LevelScene.Yama;
            Anubis anubis = LevelScene.Anubis;
            Assert.False(anubis.gameObject.activeInHierarchy);

            // the intro wakes Yama, who takes a health bar; the ship's weapons bring him down
            CombatWorld.PassStory();
            ObjectiveSlider bar = LevelScene.Hud.objectiveSliders[0];
            Assert.True(EngineHost.RunUntil(() => bar.isTaken, 5));
            Assert.Equal("Yama, God of Death", bar.text.text);
            Assert.Contains("Destroy Yama", GuiController.report.infoReadOut.text);
            Assert.True(EngineHost.RunUntil(() => Dead(yama), Frames(40f)));
            Assert.False(bar.isTaken);
            Assert.True(LevelWorld.Flag("yamaDefeated").set);

            // Anubis comes with his chapter and falls in turn
            CombatWorld.PassStory();
            Assert.True(anubis.startAttack);
            Assert.True(LevelScene.Hud.objectiveSliders.Any(s => s.isTaken && s.text.text == "Anubis, Guardian of the Dead"));
            Assert.True(EngineHost.RunUntil(() => Dead(anubis), Frames(40f)));

            // the last chapter ends the level; back to the mothership
            CombatWorld.PassStory();
            EngineHost.Run(2);
            Assert.True(ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).finishedLevel);
            Assert.True(EventSystem.Click(LevelScene.ReturnToBase.gameObject));
            EngineHost.Run(2);
            Assert.Equal("Mothership", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void YamasFlamePulseReachesTheShipFromWhereHeStops()
        {
            EnterLevelTwo();
            CombatWorld.PassStory();
            Yama yama = LevelScene.Yama;
            Rigidbody ship = LevelScene.Ship.GetComponent<Rigidbody>();

            // he flies in to a little way off the ship (his path agent's end distance), from where his flame pulse burns
            // it and pushes it away from him: the only push the ship gets
            Assert.True(EngineHost.RunUntil(() => ship.velocity != Vector3.zero, Frames(20f)));
            Vector3 away = CombatWorld.ShipPosition - yama.transform.position;
            Assert.True(away.magnitude > yama.GetComponent<Pathfinding.AIPathAgent>().endReachedDistance - 0.5f, away.magnitude.ToString());
            Assert.True(Vector3.Dot(ship.velocity, away) > 0f);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnubisBulletHellSendsARingOfShotsOutFromHimThatHitTheShip()
        {
            EnterLevelTwo();
            CombatWorld.PassStory();
            LevelScene.Yama.DoDamage(null, LevelScene.Yama.health, BaseProjectile.DamageType.Heavy);
            CombatWorld.PassStory();
            UbhShotCtrl shots = LevelScene.Anubis.GetComponentInChildren<BossAnubisBulletHell>().shotControlScript;
            System.Func<BossProjectile[]> ring = () => CombatWorld.Active<BossProjectile>().Where(p => p.name.StartsWith(shots.m_bulletPrefab.name)).ToArray();

            // in range, his shot controller sends a whole ring out from him; a shot of it hits the ship
            Assert.True(EngineHost.RunUntil(() => ring().Length == shots.m_bulletNum, Frames(20f)));
            float shield = ShipController.control.gameShield;
            Assert.True(EngineHost.RunUntil(() => ring().Any(p => p.hitPlayer), Frames(3f)));
            EngineHost.Step();
            Assert.True(ShipController.control.gameShield < shield);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheToldIntroIsSavedAloneSoAfterARestartYamaAttacksAtOnce()
        {
            // level one finished: the game's story save
            LevelWorld.EnterLevel(null, "introTold", "firstAsteroidMined", "enemiesArrived", "enemiesDefeated");
            StoryController.controller.setFlagByTag("levelComplete", true);
            EngineHost.Run(2);
            EnterLevelTwo();
            CombatWorld.PassStory();
            EngineHost.Run(2);
            Assert.Contains("<tag>introTold</tag>", File.ReadAllText(Path.Combine(dataFolder, "StoryState.dat")));

            ProgressionWorld.Restart(dataFolder);
            EnterLevelTwo();
            Assert.True(LevelWorld.Flag("introTold").set);
            Assert.False(LevelWorld.Flag("yamaDefeated").set);
            Assert.True(EngineHost.RunUntil(() => LevelScene.Yama.startAttack, 5));
            Assert.False(StoryController.controller.BusyWithStory());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AFinishedBossLevelEnteredAgainHoldsNoBossAndShowsTheWayBack()
        {
            LevelWorld.Startup();
            foreach (StoryFlag flag in StoryController.controller.levelStory[1].flags) flag.set = true;
            EnterLevelTwo();
            EngineHost.Run(Frames(2f));
            Assert.False(LevelScene.Yama.gameObject.activeInHierarchy);
            Assert.False(LevelScene.Anubis.gameObject.activeInHierarchy);
            Assert.False(StoryController.controller.BusyWithStory());
            Assert.True(LevelScene.ReturnToBase.gameObject.activeInHierarchy);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
