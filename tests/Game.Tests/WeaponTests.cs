using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 6, player weapons and projectiles: WeaponControl hands the pulse laser turret (hardpoint hpu4,
    /// Laser1) an enemy in range, the turret fires a LaserBolt from the ProjectilePool, the bolt flies to the enemy,
    /// takes the damage of its damage type off its health and goes back to the pool.</summary>
    public class WeaponTests : EngineTest
    {
        static LaserTurret Turret { get { return SetStaticShipObject.ship.GetComponentInChildren<LaserTurret>(); } }

        /// <summary>The next bolt fired, once it has hit (null when none hit in time).</summary>
        static LaserBolt NextHit(float seconds = 2f)
        {
            if (!EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(seconds))) return null;
            LaserBolt bolt = CombatWorld.Active<LaserBolt>()[0];
            return EngineHost.RunUntil(() => bolt.validHit, Frames(1f)) ? bolt : null;
        }

        [Fact]
        public void PlayerWeaponsAndProjectiles()
        {
            CombatWorld.StartFight();
            DummyTarget scout = LevelScene.Enemy;
            EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count == 0, Frames(1f));

            // the turret is given the scout and a bolt leaves it
            float before = scout.health;
            Assert.True(EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(2f)));
            LaserBolt bolt = CombatWorld.Active<LaserBolt>()[0];
            Assert.Same(scout, Turret.curTarget);

            // it flies to the scout and takes its damage (energy: the scout has no weakness) off the scout's health
            Assert.True(EngineHost.RunUntil(() => scout.health < before, Frames(1f)));
            Assert.Equal(before - bolt.damage, scout.health);

            // and goes back to the pool, which hands it out for the next shot
            Assert.True(EngineHost.RunUntil(() => !bolt.isActive(), Frames(0.5f)));
            Assert.Same(bolt, ProjectilePool.pool.GetProjectile(WeaponType.Laser1));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DamageWeaknessMultipliesOnlyTheDamageTypeItNames()
        {
            CombatWorld.StartFight(ship => CombatWorld.Prefab<DummyTarget>("Enemy/" + EnemyTypes.ScoutShip).damageMultipliers = new[]
            {
                new EnemyWeakness { typeOfDamage = BaseProjectile.DamageType.Energy, damageBonus = 2f }
            });
            DummyTarget scout = LevelScene.Enemy;

            // the bolt's energy damage counts double
            float before = scout.health;
            LaserBolt bolt = NextHit();
            Assert.NotNull(bolt);
            Assert.Equal(before - 2f * bolt.damage, scout.health);

            // a damage type the enemy does not name does its plain damage
            before = scout.health;
            scout.DoDamage(null, 10f, BaseProjectile.DamageType.Normal);
            Assert.Equal(before - 10f, scout.health);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void SplashDamageReachesOnlyEnemiesWithinItsRange()
        {
            CombatWorld.StartFight(ship =>
            {
                LaserBolt prefab = CombatWorld.Prefab<LaserBolt>("Projectile/" + WeaponType.Laser1);
                prefab.splashDamage = 10f;
                prefab.splashRange = 3f;
            });
            DummyTarget scout = LevelScene.Enemy;
            Vector3 along = (scout.transform.position - CombatWorld.ShipPosition).normalized;
            Vector3 across = Vector3.Cross(Vector3.up, along);
            DummyTarget near = CombatWorld.Enemy(EnemyTypes.ScoutShip, scout.transform.position + across * 1.8f);
            DummyTarget far = CombatWorld.Enemy(EnemyTypes.ScoutShip, scout.transform.position + across * 7f);
            EngineHost.Step();

            float scoutBefore = scout.health, nearBefore = near.health, farBefore = far.health;
            LaserBolt bolt = NextHit();
            Assert.NotNull(bolt);

            // the enemy hit takes the bolt's damage and the splash, the one beside it the splash, the one away nothing
            Assert.Equal(scoutBefore - bolt.damage - 10f, scout.health);
            Assert.Equal(nearBefore - 10f, near.health);
            Assert.Equal(farBefore, far.health);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABoltDamagesOnlyTheFirstEnemyItTouches()
        {
            CombatWorld.StartFight();
            DummyTarget scout = LevelScene.Enemy;
            DummyTarget twin = CombatWorld.Enemy(EnemyTypes.ScoutShip, scout.transform.position);
            EngineHost.Step();

            // the bolt touches both at once: one takes its damage, the other nothing
            float before = scout.health + twin.health;
            LaserBolt bolt = NextHit();
            Assert.NotNull(bolt);
            Assert.Equal(before - bolt.damage, scout.health + twin.health);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABoltThatMissesGoesBackToThePoolAfterItsLifetimeTimesItsRangeBonus()
        {
            // no turret on the ship: the test fires the pool's bolts as the turret does
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Nothing));
            Assert.Null(ProjectilePool.pool.GetProjectile(WeaponType.Laser1));
            BaseProjectile bolt = ProjectilePool.pool.GetProjectile(WeaponType.Laser1);
            Vector3 away = CombatWorld.ShipPosition + new Vector3(0f, 0f, -100f);

            // no range bonus (0): the plain lifetime
            bolt.SetBonus(1f, 0f);
            bolt.Fire(away, CombatWorld.ShipPosition, Quaternion.identity);
            EngineHost.Run(Frames(bolt.LifeTime - 0.05f));
            Assert.True(bolt.isActive());
            EngineHost.Run(Frames(0.1f));
            Assert.False(bolt.isActive());

            // a range bonus lengthens it
            bolt.SetBonus(1f, 1.5f);
            bolt.Fire(away, CombatWorld.ShipPosition, Quaternion.identity);
            EngineHost.Run(Frames(bolt.LifeTime * 1.5f - 0.05f));
            Assert.True(bolt.isActive());
            EngineHost.Run(Frames(0.1f));
            Assert.False(bolt.isActive());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ThePoolHandsOutOnlyIdleBoltsAndGrowsWhenAllAreFlying()
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Nothing));
            Vector3 away = CombatWorld.ShipPosition + new Vector3(0f, 0f, -100f);

            // none loaded for a weapon nobody carries: none now, two more for the next asks
            Assert.Null(ProjectilePool.pool.GetProjectile(WeaponType.Laser1));
            BaseProjectile first = ProjectilePool.pool.GetProjectile(WeaponType.Laser1);
            first.Fire(away, CombatWorld.ShipPosition, Quaternion.identity);
            BaseProjectile second = ProjectilePool.pool.GetProjectile(WeaponType.Laser1);
            Assert.NotSame(first, second);
            second.Fire(away, CombatWorld.ShipPosition, Quaternion.identity);

            // both flying: none, and the pool grows again
            Assert.Null(ProjectilePool.pool.GetProjectile(WeaponType.Laser1));
            BaseProjectile third = ProjectilePool.pool.GetProjectile(WeaponType.Laser1);
            Assert.NotNull(third);
            Assert.False(third.isActive());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheTurretLetsGoOfATargetOutOfRangeOrSightAndGivesItsSlotBack()
        {
            CombatWorld.StartFight();
            DummyTarget scout = LevelScene.Enemy;
            LaserTurret turret = Turret;
            Vector3 post = scout.transform.position;
            Assert.Same(scout, turret.curTarget);
            Assert.Equal(scout.baseTurretTargetting - 1, scout.turretTargetting);
            Assert.Equal(scout.baseturretDamage - turret.turretDamage, scout.turretDamage);

            // out of range: let go, the slot given back, no new target
            scout.transform.position = CombatWorld.ShipPosition + new Vector3(0f, 0f, turret.Range + 5f);
            Assert.True(EngineHost.RunUntil(() => turret.curTarget == null, Frames(1f)));
            Assert.Equal(scout.baseTurretTargetting, scout.turretTargetting);
            Assert.Equal(scout.baseturretDamage, scout.turretDamage);

            // back in range behind an asteroid: still not taken
            scout.transform.position = post;
            Asteroid rock = LevelScene.Asteroids[0];
            Vector3 rockPost = rock.transform.position;
            rock.transform.position = (turret.transform.position + post) / 2f;
            EngineHost.Run(Frames(1f));
            Assert.Null(turret.curTarget);

            // in sight again: taken again
            rock.transform.position = rockPost;
            Assert.True(EngineHost.RunUntil(() => turret.curTarget == scout, Frames(1f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheTurretHoldsFireWithoutPowerAndWhileItsFiregroupIsHeld()
        {
            CombatWorld.StartFight(ship => ship.GetHardpointData(GameData.HardpointTags[0]).firegroup = true);
            DummyTarget scout = LevelScene.Enemy;
            Assert.True(Turret.firegroup);
            EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count == 0, Frames(1f));

            // no power: no shot
            float fuel = ShipController.control.gameFuel;
            ShipController.control.gameFuel = 0f;
            Assert.False(EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(2f)));
            ShipController.control.gameFuel = fuel;
            Assert.True(EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(1f)));
            EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count == 0, Frames(1f));

            // the fire group held (a tap on the HUD's fire group button): no shot until a second tap lets it go
            GameObject button = LevelScene.FiregroupButton.gameObject;
            Assert.True(EventSystem.Click(button));
            Assert.False(EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(2f)));
            Assert.True(EventSystem.Click(button));
            Assert.True(EngineHost.RunUntil(() => CombatWorld.Active<LaserBolt>().Count > 0, Frames(1f)));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
