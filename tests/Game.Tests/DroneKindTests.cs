using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 8 for each kind of drone the hub sells: its weapon (the start's Weapon/&lt;type&gt;) fitted at the drone
    /// bay launches its drone in level one, and the drone does its work: the mining drone mines, the collector brings
    /// resources to the ship, each combat drone fights with its own fire, the support drones mend the hull or the
    /// power.</summary>
    public class DroneKindTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }

        /// <summary>Level one with the drone at the drone bay and only the mining laser beside it (no pulse laser,
        /// no tractor beam): what happens is the drone's doing. Returns the drone, launched.</summary>
        static BaseDrone Fly(WeaponType drone)
        {
            CombatWorld.StartFight(ship =>
            {
                CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Nothing);
                CombatWorld.Fit(ship, GameData.HardpointTags[2], WeaponType.Nothing);
                CombatWorld.Fit(ship, GameData.DroneHardpointTag, drone);
            });
            BaseDrone launched = CombatWorld.Active<BaseDrone>().Single();
            Assert.Same(SetStaticShipObject.shipTransformCache.Find(GameData.DroneHardpointTag), launched.droneIdlePosition);
            return launched;
        }

        [Fact]
        public void TheMiningDroneMinesAnAsteroid()
        {
            Assert.IsType<MiningDrone>(Fly(WeaponType.MiningDrone1));
            Assert.True(EngineHost.RunUntil(() => LevelScene.Asteroids.Any(a => a.health < a.startHealth), Frames(15f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheCollectorDroneBringsAResourceToTheShip()
        {
            CollectorDrone drone = Assert.IsType<CollectorDrone>(Fly(WeaponType.CollectorDrone1));
            Ship.gameResources = 0;
            Resource iron = ResourcePool.resourcepool.GetResource(ResourceType.iron);
            iron.Spawn(CombatWorld.ShipPosition + new Vector3(8f, 0f, -4f));

            Assert.True(EngineHost.RunUntil(() => drone.target == iron, Frames(2f)));
            Assert.True(EngineHost.RunUntil(() => Ship.gameResources > 0, Frames(20f)));
            Assert.True(iron.IsSpent);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(WeaponType.LaserDrone1, typeof(CombatDrone))]
        [InlineData(WeaponType.HellfireDrone1, typeof(HellfireDrone))]
        [InlineData(WeaponType.RocketDrone1, typeof(RocketDrone))]
        [InlineData(WeaponType.PlasmaDrone1, typeof(PlasmaDrone))]
        [InlineData(WeaponType.IonDrone1, typeof(IonDrone))]
        [InlineData(WeaponType.LightningDrone1, typeof(LightningDrone))]
        public void EachCombatDroneHurtsTheScout(WeaponType type, System.Type kind)
        {
            Assert.IsType(kind, Fly(type));
            float before = LevelScene.Enemy.health;
            Assert.True(EngineHost.RunUntil(() => LevelScene.Enemy.health < before, Frames(15f)), type + " did not hurt the scout");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(WeaponType.RepairDrone1)]
        [InlineData(WeaponType.PowerDrone1)]
        public void TheSupportDronesMendTheHullOrThePower(WeaponType type)
        {
            UtilityDrone drone = Assert.IsType<UtilityDrone>(Fly(type));
            bool hull = drone.isHullSupport;
            Ship.gameHealth = Ship.ShipHealth() / 2f;
            Ship.gameFuel = Ship.ShipFuel() / 2f;
            float health = Ship.gameHealth, fuel = Ship.gameFuel;
            Assert.True(EngineHost.RunUntil(() => hull ? Ship.gameHealth >= health + 100f : Ship.gameFuel >= fuel + 100f, Frames(10f)));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
