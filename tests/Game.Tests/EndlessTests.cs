using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 13: endless mode: a run's waves spawn, a cleared wave pays its reward on the end-wave screen, a wave
    /// out of time or a lost ship opens the death screen, and the run is cashed out.</summary>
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
