using System.Linq;
using UnityEngine;
using Xunit;
using Analytics = SA.AndroidNative.Firebase.Analytics;

namespace Game.Tests
{
    /// <summary>Job 9, enemies: the threat spawner sends a scout from the enemy pool, it flies at the player
    /// (AIPathAgent), shoots (ScoutProjectile) into the shield and then the hull (CombatController.deductHealth),
    /// and dies at 0 health with its kill counted (RegisterEnemyDeath: lootbox categories, ShipController.enemiesKilled);
    /// once the player has mined, assassins (HoundShip) come too and ram the ship; each enemy drops the scrap its wave gave it.</summary>
    public class EnemyTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }
        static CombatController Combat { get { return CombatController.combatcontroller; } }

        static long Kills(LootboxCategory category) { return LootboxController.instance.GetCategoryScore(category); }

        /// <summary>A hit of that damage as it lands: scaled by the level's enemy strength (which grows while the
        /// player stays healthy) and the ship's armour bonus.</summary>
        static float Hit(int damage)
        {
            return System.Convert.ToInt32(damage * LevelController.levelcontroller.enemyDamageMultiplier / LootboxController.instance.GetBonusValue(LootboxBonusType.ShipArmor));
        }

        [Fact]
        public void Enemies()
        {
            CombatWorld.StartFight();
            DummyTarget waiting = LevelScene.Enemy;
            ThreatWave wave = LevelScene.Spawner.waves[0];
            int killed = Ship.enemiesKilled;
            long scouts = Kills(LootboxCategory.KillsScout), total = Kills(LootboxCategory.EnemyKills);

            // the turret brings down the scout waiting in the belt: its kill is counted, once
            Assert.True(EngineHost.RunUntil(() => waiting.IsDead(), Frames(15f)));
            EngineHost.Run(Frames(waiting.deathTimer + 0.5f));
            Assert.Equal(killed + 1, Ship.enemiesKilled);
            Assert.Equal(scouts + 1, Kills(LootboxCategory.KillsScout));
            Assert.Equal(total + 1, Kills(LootboxCategory.EnemyKills));
            Assert.False(waiting.gameObject.activeSelf);
            float shield = Ship.ShipShield(), hull = Ship.ShipHealth();
            Assert.True(EngineHost.RunUntil(() => Ship.gameShield == shield && Ship.gameHealth == hull, Frames(15f)));

            // the player has mined a little (the threat rises) and the story lets the enemies in
            Ship.gameResources = 1000;
            StoryController.controller.setFlagByTag("enemiesArrived", true);

            // the spawner sends a scout out of the pool, around the ship
            DummyTarget scout = null;
            Assert.True(EngineHost.RunUntil(() => (scout = CombatWorld.Active<DummyTarget>().FirstOrDefault()) != null, Frames(10f)));
            Assert.Same(wave, scout.threatWave);
            Assert.Equal(1f, wave.currentEnemies);
            float distance = Vector3.Distance(scout.transform.position, CombatWorld.ShipPosition);
            Assert.InRange(distance, LevelScene.Spawner.minimumSpawnRadius - 0.5f, LevelScene.Spawner.maximumSpawnRadius + 0.5f);

            // it flies at the player until in firing range
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(scout.transform.position, CombatWorld.ShipPosition) < scout.firingRange, Frames(10f)));

            // its shot hits the shield, not the hull
            int damage = (int)(Prefabs.ScoutProjectile.GetComponent<ScoutProjectile>().damage * scout.damageMultiplier);
            Assert.True(EngineHost.RunUntil(() => Ship.gameShield < shield, Frames(10f)));
            Assert.Equal(shield - Hit(damage), Ship.gameShield);
            Assert.Equal(hull, Ship.gameHealth);

            // the turret brings it down too: counted, and its wave has room again
            Assert.True(EngineHost.RunUntil(() => scout.IsDead(), Frames(20f)));
            EngineHost.Step();
            Assert.Equal(killed + 2, Ship.enemiesKilled);
            Assert.Equal(scouts + 2, Kills(LootboxCategory.KillsScout));
            Assert.Equal(0f, wave.currentEnemies);
            Assert.DoesNotContain(scout, EnemyController.control.EnemyRawList());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AssassinsComeWithTheScoutsRamTheShipAndEveryKillDropsTheScrapItCarried()
        {
            // no gun on the ship: the enemies live until this test shoots them
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Nothing));
            // the player has mined an asteroid's worth: the threat lets the assassins in beside the scouts
            Ship.gameResources = 2500;
            StoryController.controller.setFlagByTag("enemiesArrived", true);
            int shot = Prefabs.ScoutProjectile.GetComponent<ScoutProjectile>().damage;
            int ram = CombatWorld.Prefab<EnemyRamWeapon>("Enemy/" + EnemyTypes.Assassin).damage;

            // the scout (DummyTarget) shoots from its range, the assassin (HoundShip) flies into the ship: each hit lands
            DummyTarget scout = null;
            HoundShip hound = null;
            bool shotLanded = false, rammed = false;
            float shield = Ship.gameShield;
            for (int i = 0; i < Frames(20f) && !(shotLanded && rammed); i++)
            {
                EngineHost.Step();
                if (StoryController.controller.BusyWithStory()) StoryController.controller.ScreenClicked();
                scout = scout ?? CombatWorld.Active<DummyTarget>().FirstOrDefault(d => d != LevelScene.Enemy);
                hound = hound ?? CombatWorld.Active<HoundShip>().FirstOrDefault();
                float hit = shield - Ship.gameShield;
                shotLanded |= System.Math.Abs(hit - Hit(shot)) <= 1f;
                rammed |= System.Math.Abs(hit - Hit(ram)) <= 1f && Vector3.Distance(hound.transform.position, CombatWorld.ShipPosition) < 2f;
                shield = Ship.gameShield;
            }
            Assert.True(shotLanded && rammed, "shot " + shotLanded + ", ram " + rammed);
            // a hit shows on the scout's bar
            scout.DoDamage(null, scout.health / 2f, BaseProjectile.DamageType.Normal);
            Assert.Equal(scout.health / scout.startHealth, scout.healthBar.slider.value, 3);

            // killed, each drops where it fell the scrap its wave gave it to carry
            foreach (BaseEnemy enemy in new BaseEnemy[] { scout, hound })
            {
                int carried = enemy.resourcesToDrop;
                Assert.True(carried > 0, enemy.typeOfEnemy + " carries nothing");
                Vector3 at = enemy.transform.position;
                enemy.DoDamage(null, enemy.health * 10f, BaseProjectile.DamageType.Heavy);
                EngineHost.Step();
                Assert.Contains(CombatWorld.Active<Resource>(), r => r.typeOfResource == ResourceType.scrap && r.Value == carried && Vector3.Distance(r.transform.position, at) < 1.5f);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AKillIsCountedOnceUnderItsOwnTypeAndTheEnemyGoesBackToThePool()
        {
            CombatWorld.StartFight();
            long fighters = Kills(LootboxCategory.KillsFighter), scouts = Kills(LootboxCategory.KillsScout);
            int killed = Ship.enemiesKilled;

            // a fighter out of the enemy pool, as a boss or the story asks for one
            BaseEnemy fighter = EnemyPoolController.poolControl.inactiveEnemy(EnemyTypes.LightAttack, true);
            fighter.Spawn(CombatWorld.ShipPosition + new Vector3(-12f, 0f, 12f));
            Assert.True(EngineHost.RunUntil(() => EnemyController.control.EnemyRawList().Contains(fighter), Frames(1f)));

            fighter.DoDamage(null, fighter.health, BaseProjectile.DamageType.Normal);
            EngineHost.Run(Frames(fighter.deathTimer / 2f));
            Assert.True(fighter.isActiveAndEnabled);
            Assert.Equal(killed + 1, Ship.enemiesKilled);
            Assert.Equal(1, Combat.currentEnemiesKilled[(int)EnemyTypes.LightAttack]);
            Assert.Equal(fighters + 1, Kills(LootboxCategory.KillsFighter));
            Assert.Equal(scouts, Kills(LootboxCategory.KillsScout));
            Assert.DoesNotContain(fighter, EnemyController.control.EnemyRawList());

            // after its death time it is put away, still counted once
            EngineHost.Run(Frames(fighter.deathTimer));
            Assert.False(fighter.gameObject.activeSelf);
            Assert.Equal(killed + 1, Ship.enemiesKilled);
            Assert.Equal(fighters + 1, Kills(LootboxCategory.KillsFighter));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ACapitalShipsTurretsFightForItAndBlowUpWithIt()
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Nothing));
            LevelScene.Enemy.DoDamage(null, 1000f, BaseProjectile.DamageType.Heavy);
            EngineHost.Run(Frames(1.5f));
            BaseEnemy capital = EnemyPoolController.poolControl.inactiveEnemy(EnemyTypes.CapitalShip, true);
            capital.Spawn(CombatWorld.ShipPosition + new Vector3(-15f, 0f, 10f));
            Assert.IsType<CapitalShip>(capital);

            // its two turrets spawn with it and fire together on the ship in their range
            float shield = Ship.gameShield;
            int shot = Prefabs.TurretProjectile.GetComponent<ScoutProjectile>().damage;
            Assert.True(EngineHost.RunUntil(() => Ship.gameShield < shield, Frames(5f)));
            Assert.Equal(shield - 2 * Hit(shot), Ship.gameShield);
            Assert.All(capital.turrets, t => Assert.Contains(t, EnemyController.control.EnemyRawList()));

            // the hull destroyed, its turrets blow up with it: three kills, and no more fire
            capital.DoDamage(null, capital.health, BaseProjectile.DamageType.Heavy);
            EngineHost.Run(Frames(capital.deathTimer + 0.5f));
            Assert.Equal(1, Combat.currentEnemiesKilled[(int)EnemyTypes.CapitalShip]);
            Assert.Equal(2, Combat.currentEnemiesKilled[(int)EnemyTypes.Turret]);
            Assert.All(capital.turrets, t => Assert.False(t.gameObject.activeInHierarchy));
            shield = Ship.gameShield;
            EngineHost.Run(Frames(3f));
            Assert.True(Ship.gameShield >= shield);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheSpawnerSendsAWaveOnlyAboveItsThreatAndAwayFromTheBase()
        {
            CombatWorld.StartFight();
            DummyTarget waiting = LevelScene.Enemy;
            ThreatSpawn spawner = LevelScene.Spawner;
            ThreatWave wave = spawner.waves[0];
            spawner.blockSpawn = false;
            System.Func<bool> spawned = () => CombatWorld.Active<DummyTarget>().Any(d => d != waiting);

            // nothing mined and no bonus: no threat, no wave
            Ship.gameResources = 0;
            spawner.threatBonus = 0f;
            Assert.False(EngineHost.RunUntil(spawned, Frames(wave.waveTime + 2f)));

            // near the base (the origin) no wave comes either
            Ship.gameResources = 1000;
            SetStaticShipObject.ship.transform.position = Vector3.zero;
            SetStaticShipObject.rigidbody.velocity = Vector3.zero;
            Assert.False(EngineHost.RunUntil(spawned, Frames(wave.waveTime + 2f)));

            // away from it, the wave comes
            SetStaticShipObject.ship.transform.position = LevelScene.ShipStart;
            Assert.True(EngineHost.RunUntil(spawned, Frames(wave.waveTime + 2f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheShieldTakesDamageBeforeTheHullAndMinesOnlyTheShield()
        {
            CombatWorld.StartFight();
            float shield = Ship.ShipShield(), hull = Ship.ShipHealth();
            Ship.gameShield = shield;
            Ship.gameHealth = hull;
            Vector3 at = CombatWorld.ShipPosition;

            // the shield takes a hit it can hold
            Combat.deductHealth(300, at);
            Assert.Equal(shield - Hit(300), Ship.gameShield);
            Assert.Equal(hull, Ship.gameHealth);

            // what it cannot hold goes through to the hull
            float left = Ship.gameShield;
            Combat.deductHealth((int)shield, at);
            Assert.Equal(0f, Ship.gameShield);
            Assert.Equal(hull - (Hit((int)shield) - left), Ship.gameHealth);

            // a mine's blast (shield only, unscaled) never reaches the hull
            hull = Ship.gameHealth;
            Ship.gameShield = 400f;
            Combat.deductHealth(250, at, true);
            Assert.Equal(150f, Ship.gameShield);
            Combat.deductHealth(250, at, true);
            Assert.Equal(0f, Ship.gameShield);
            Assert.Equal(hull, Ship.gameHealth);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void HitsOnABareHullShrinkAsTheHullRunsLowAndTheLastKillsThePlayerOnce()
        {
            CombatWorld.StartFight();
            float hull = Ship.ShipHealth();
            Ship.gameShield = 0f;
            Vector3 at = CombatWorld.ShipPosition;

            // above two thirds: the full hit; then 80%, 50% and, under a tenth, 30% of it
            float[] hullShares = { 0.9f, 0.5f, 0.2f, 0.05f };
            int[] taken = { 100, 80, 50, 30 };
            for (int i = 0; i < hullShares.Length; i++)
            {
                Ship.gameHealth = hull * hullShares[i];
                Combat.deductHealth(100, at);
                Assert.Equal(hull * hullShares[i] - Hit(taken[i]), Ship.gameHealth);
            }

            // the hit that empties the hull kills the player: enemies and turrets stop, the death is logged once
            Ship.gameHealth = 10f;
            Combat.deductHealth(100, at);
            Combat.deductHealth(100, at);
            Assert.True(Combat.PlayerDied());
            Assert.True(Ship.hasDied);
            Assert.False(Combat.CanEnemyFire());
            Assert.False(Combat.CanPlayerFire());
            Assert.Single(Analytics.Events, e => e.name == "PlayerDied");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void NoDamageIsDoneWhileTheStoryIsToldOrThePlayerIsInvulnerable()
        {
            CombatWorld.StartLevel();
            float shield = Ship.ShipShield();
            Ship.gameShield = shield;
            Vector3 at = CombatWorld.ShipPosition;

            // the intro is being told
            Assert.True(EngineHost.RunUntil(() => StoryController.controller.BusyWithStory(), Frames(3f)));
            Combat.deductHealth(300, at);
            Assert.Equal(shield, Ship.gameShield);

            // told; then invulnerable (a respawn)
            CombatWorld.PassStory();
            Combat.SetInvulernable(true);
            Combat.deductHealth(300, at);
            Assert.Equal(shield, Ship.gameShield);
            Combat.SetInvulernable(false);
            Combat.deductHealth(300, at);
            Assert.Equal(shield - Hit(300), Ship.gameShield);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnEnemyShotThatMissesIsPutAwayAfterItsTimeToLive()
        {
            CombatWorld.StartFight();
            ScoutProjectile shot = PoolManager.instance.Get(Prefabs.ScoutProjectile, true).GetComponent<ScoutProjectile>();
            shot.gameObject.SetActive(false);

            // fired away from the player
            shot.transform.position = CombatWorld.ShipPosition + new Vector3(0f, 0f, 5f);
            shot.Fire(CombatWorld.ShipPosition + new Vector3(0f, 0f, 50f));
            Assert.True(shot.isActive());
            EngineHost.Run(Frames(shot.timeToLive - 0.1f));
            Assert.True(shot.isActive());
            EngineHost.Run(Frames(0.2f));
            Assert.False(shot.isActive());
            Assert.False(shot.hitPlayer);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
