using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 13: endless mode: a run's waves spawn, a cleared wave pays its reward on the end-wave screen, a wave
    /// out of time or a lost ship opens the death screen, and the run is cashed out. A wave sends every enemy of each of
    /// its kinds (the level's enemy pool has room for them), a boss wave ends when its bosses die, and each mode opens
    /// with the second sector.</summary>
    public class EndlessTests : EngineTest
    {
        static EndlessController Run { get { return EndlessController.instance; } }
        static EndlessGUIController Gui { get { return EndlessGUIController.instance; } }

        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        /// <summary>Waits on the wave screen until the next wave is out, then starts it.</summary>
        static void StartWave()
        {
            Assert.True(EngineHost.RunUntil(() => Gui.waveScreen.activeSelf && Run.currentWave != null && Run.nextWave == null && Run.currentWave.items.Count > 0 && Gui.paused, Frames(10f)));
            Tap(EndlessScene.StartWaveButton);
            Assert.Equal(1f, Time.timeScale);
        }

        static List<BaseEnemy> WaveEnemies()
        {
            List<BaseEnemy> enemies = new List<BaseEnemy>();
            foreach (EndlessWaveItem item in Run.currentWave.items) enemies.AddRange(item.baseEnemies);
            return enemies;
        }

        static void DestroyWave()
        {
            foreach (BaseEnemy enemy in WaveEnemies()) enemy.DoDamage(null, enemy.health * 10f, BaseProjectile.DamageType.Heavy);
        }

        /// <summary>Clears the current wave and waits for its end-wave screen.</summary>
        static void ClearWave(int wave)
        {
            DestroyWave();
            Assert.True(EngineHost.RunUntil(() => Run.completedWaves == wave, Frames(2f)));
            Assert.True(EngineHost.RunUntil(() => Gui.wsEndWaveInfo.activeSelf && Gui.waveScreen.activeSelf, Frames(3f)));
        }

        [Fact]
        public void EndlessMode()
        {
            LevelWorld.Endless("easy");
            Assert.True(EngineHost.RunUntil(() => Run.insideEndless, Frames(1f)));
            // the wave screen comes first, the game paused under it
            Assert.True(EngineHost.RunUntil(() => Gui.waveScreen.activeSelf, Frames(2f)));
            Assert.Equal("ENDLESS - EASY", Gui.wsTitle.text);
            Assert.Equal(0f, Time.timeScale);

            StartWave();
            // the wave screen leaves with its exit clip: its start button no longer restarts the wave's clock
            EngineHost.Run(Frames(0.6f));
            Assert.False(Gui.waveScreen.activeSelf);
            Assert.False(EventSystem.Click(EndlessScene.StartWaveButton.gameObject));
            List<BaseEnemy> enemies = WaveEnemies();
            Assert.NotEmpty(enemies);
            Assert.All(enemies, e => Assert.False(e.IsDead()));
            EndlessWave wave = Run.currentWave;
            long ru = ShipController.control.Resources;

            ClearWave(1);
            Assert.Equal("WAVE 1 COMPLETE", Gui.wsTitle.text);
            Assert.Equal(wave.rewardRU + wave.asteroidRU, Run.totalRewardRU);
            Assert.Equal(wave.rewardLB, Run.totalRewardLB);
            Assert.True(Run.currentScore > 0);
            Assert.Equal(2, Run.waveNumber);
            Assert.Equal(ru, ShipController.control.Resources);

            // cashing out pays the run and keeps it as the best
            float reward = Run.totalRewardRU;
            Tap(EndlessScene.CashOutButton);
            Assert.Equal(ru + (long)reward, ShipController.control.Resources);
            Assert.True(Run.cashedOut);
            Assert.True(Gui.cashoutScreen.activeSelf);
            Assert.Equal(1, Run.pbEasyWaves);
            Assert.Equal((long)reward, Run.pbEasyRU);
            Assert.Equal(Run.currentScore, Run.pbEasyScore);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>The enemies of the current wave's item that are out and alive.</summary>
        static int Out(EndlessWaveItem item) { return item.baseEnemies.Distinct().Count(e => e.isActiveAndEnabled && !e.IsDead()); }

        [Fact]
        public void EndlessWavesSendTheirFullCountOfEachKind()
        {
            // three waves of the insane mode (more items a wave: the pool's count of a kind grows faster), each fought
            // a while, then cleared: the third asks more of a kind than the waves before it sent
            LevelWorld.Endless("insane");
            bool twoClasses = false;
            for (int wave = 1; wave <= 3; wave++)
            {
                StartWave();
                Assert.All(Run.currentWave.items, item => Assert.Equal(item.quantity, Out(item)));
                twoClasses |= WaveEnemies().Select(e => e.GetType()).Distinct().Count() > 1;
                EngineHost.Run(Frames(2f));
                ClearWave(wave);
            }
            Assert.True(twoClasses);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheEndlessPoolHoldsTheMostEachEnemyItemCanSend()
        {
            // each enemy item in turn leads a wave (the controller's debug pick), asking for the most it can ever ask
            EndlessWaveItem[] items = null;
            LevelWorld.Endless("easy", () =>
            {
                Run.debugging = true;
                items = Run.waveItemList.Where(i => i.itemType == EndlessWaveItemType.BaseEnemy).ToArray();
                foreach (EndlessWaveItem item in items)
                {
                    item.canIncreaseQuantity = false;
                    item.quantity = (int)((Run.performanceRating - 1f) / item.basePerformanceRating / 1.3f) - 1;
                }
                items[0].debugSpawn = true;
            });
            for (int i = 0; i < items.Length; i++)
            {
                StartWave();
                Assert.Contains(items[i], Run.currentWave.items);
                Assert.Equal(items[i].quantity, Out(items[i]));
                items[i].debugSpawn = false;
                if (i + 1 < items.Length) items[i + 1].debugSpawn = true;
                ClearWave(i + 1);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABossWaveEndsOnlyWhenItsBossesDie()
        {
            LevelWorld.Endless("easy", () =>
            {
                Run.debugging = true;
                foreach (EndlessWaveItem item in Run.waveItemList) item.debugSpawn = item.itemType == EndlessWaveItemType.BossEnemy;
            });
            StartWave();
            BossBase[] bosses = WaveEnemies().OfType<BossBase>().ToArray();
            Assert.Equal(2, bosses.Length);
            Assert.Contains(bosses, b => b is YamaEndless);
            Assert.Contains(bosses, b => b is ShivaEndless);
            float[] far = bosses.Select(b => Vector3.Distance(b.transform.position, CombatWorld.ShipPosition)).ToArray();

            // they fly at the ship and open fire, their health on the HUD
            Assert.True(EngineHost.RunUntil(() => bosses.All(b => b.weapons.Any(w => w.projectileList.Any(p => p.isActive()))), Frames(10f)));
            for (int i = 0; i < bosses.Length; i++)
                Assert.True(Vector3.Distance(bosses[i].transform.position, CombatWorld.ShipPosition) < far[i]);
            Assert.Equal(2, LevelScene.Hud.objectiveSliders.Count(s => s.isTaken));

            // the rest of the wave destroyed, the wave goes on while a boss lives
            foreach (BaseEnemy enemy in WaveEnemies().Except(bosses)) enemy.DoDamage(null, enemy.health * 10f, BaseProjectile.DamageType.Heavy);
            bosses[0].DoDamage(null, bosses[0].health, BaseProjectile.DamageType.Heavy);
            EngineHost.Run(Frames(1f));
            Assert.Equal(0, Run.completedWaves);
            bosses[1].DoDamage(null, bosses[1].health, BaseProjectile.DamageType.Heavy);
            Assert.True(EngineHost.RunUntil(() => Run.completedWaves == 1, Frames(1f)));
            Assert.DoesNotContain(LevelScene.Hud.objectiveSliders, s => s.isTaken);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EachEndlessModeOpensWithTheSecondSector()
        {
            PlayerPrefs.SetInt("QualitySet", 1);
            Scenes.Register();
            SceneManager.LoadScene(0);
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == EndlessScene.MainMenuSceneName, Frames(0.5f)));
            GameModeGUIController panel = MainMenuScene.Endless;
            Assert.True(EngineHost.RunUntil(() => panel.unfoldButton.activeInHierarchy, Frames(3f)));
            Tap(panel.unfoldButton.transform);
            string sector = ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).levelName;
            foreach (ModeDifficultyButton mode in panel.modeButtons)
            {
                Tap(mode);
                Assert.True(panel.endlessLockedInfo.activeSelf, mode.mode);
                Assert.Equal("Endless " + mode.mode + " opens once you reach " + sector + ".", panel.endlessLockedDescription.text);
            }
            ShipController.control.FindLevelDataByTag(GameData.LevelTwoTag).unlocked = true;
            foreach (ModeDifficultyButton mode in panel.modeButtons)
            {
                Tap(mode);
                Assert.True(panel.endlessUnlockedInfo.activeSelf, mode.mode);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WaveOutOfTimeOpensTheDeathScreenAndCashingOutThereCostsTheDeathFee()
        {
            LevelWorld.Endless("easy");
            StartWave();
            ClearWave(1);
            float earned = Run.totalRewardRU;
            long score = Run.currentScore;

            StartWave();
            // the ship hidden (cloaked): nobody fires, only the clock ends this wave
            CombatController.combatcontroller.SetCloakedStatus(true);
            float duration = Run.currentWave.waveDuration;
            Assert.False(EngineHost.RunUntil(() => Gui.deathScreen.activeSelf, Frames(duration - 1f)));
            Assert.True(EngineHost.RunUntil(() => Gui.deathScreen.activeSelf, Frames(2f)));
            Assert.Equal("WAVE 2 FAILED", Gui.dsTitle.text);
            Assert.False(CombatController.combatcontroller.IsPlayerDead());
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, Run.completedWaves);

            long ru = ShipController.control.Resources;
            Tap(EndlessScene.DeathCashOutButton);
            float fee = Run.deathFee;
            Assert.Equal(0.5f, fee);
            Assert.Equal(earned * (1f - fee), Run.totalRewardRU, 1);
            Assert.Equal(ru + (long)(earned * (1f - fee)), ShipController.control.Resources);
            Assert.Equal(score - (long)(score * fee), Run.currentScore);
            Assert.True(Gui.csFeeContainer.activeSelf);
            Assert.True(Run.cashedOut);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LostShipOpensTheEndlessDeathScreenAndANanocoreResumesTheWave()
        {
            LevelWorld.Endless("easy");
            LootboxController.instance.RespawnCores = 1;
            StartWave();
            EngineHost.Run(Frames(3f));
            CombatController.combatcontroller.deductHealth(1000000, Vector3.zero);
            Assert.True(EngineHost.RunUntil(() => Gui.deathScreen.activeSelf, Frames(3f)));
            // the endless death screen, not the story's
            Assert.False(GuiController.report.DeathScreenGO.activeSelf);

            Tap(EndlessScene.RespawnButton);
            Assert.False(CombatController.combatcontroller.IsPlayerDead());
            Assert.Equal(ShipController.control.ShipHealth(), ShipController.control.gameHealth);
            Assert.Equal(0, LootboxController.instance.RespawnCores);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Run.waveTimer < 0.1f);
            Assert.False(EndlessScene.RespawnButton.interactable);
            // the same wave goes on
            Assert.Contains(WaveEnemies(), e => !e.IsDead());

            // without a core the respawn button opens the nanocore shop instead
            CombatController.combatcontroller.deductHealth(1000000, Vector3.zero);
            Assert.True(EngineHost.RunUntil(() => EndlessScene.RespawnButton.interactable, Frames(3f)));
            Tap(EndlessScene.RespawnButton);
            Assert.True(Gui.dsNanocoreShopPopup.activeSelf);
            Assert.True(CombatController.combatcontroller.IsPlayerDead());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RetryingAWaveCostsTheRetryFeeAndRespawnsIt()
        {
            LevelWorld.Endless("easy");
            StartWave();
            ClearWave(1);
            StartWave();
            float earned = Run.totalRewardRU;
            DestroyWave();
            EngineHost.Step();
            CombatController.combatcontroller.deductHealth(1000000, Vector3.zero);
            Assert.True(EngineHost.RunUntil(() => Gui.deathScreen.activeSelf, Frames(3f)));

            Tap(EndlessScene.RetryButton);
            Assert.Equal(earned * (1f - Run.retryFee), Run.totalRewardRU, 1);
            Assert.Equal(1, Run.currentRetries);
            Assert.False(CombatController.combatcontroller.IsPlayerDead());
            // the death screen is gone with its cash-out
            EngineHost.Run(Frames(0.6f));
            Assert.False(EventSystem.Click(EndlessScene.DeathCashOutButton.gameObject));
            // the wave comes again, whole
            Assert.True(EngineHost.RunUntil(() => Run.currentWave != null && Run.currentWave.items.Count > 0 && WaveEnemies().Count > 0 && WaveEnemies().TrueForAll(e => !e.IsDead()), Frames(5f)));
            Assert.Equal(1, Run.completedWaves);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
