using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 8, drones: a mining drone turret (MiningDroneTurret) fitted to the drone hardpoint launches its
    /// drone (a MiningDrone on a DroneMovement body) from that point; the drone finds the nearest asteroid, flies to it
    /// and mines it through its turret (the asteroid takes the turret's damage) until it breaks; at its bay it stops
    /// work to recharge.</summary>
    public class DroneTests : EngineTest
    {
        const float DroneDamage = 30f;

        /// <summary>The start's prefab for the mining drone weapon ("Weapon/MiningDrone1": the turret on the hardpoint and the
        /// drone it launches), its drone's energy and drain set.</summary>
        static void MiningDronePrefab(float energy, float drainPerSecond)
        {
            GameObject prefab = (GameObject)Resources.Load("Weapon/" + WeaponType.MiningDrone1, typeof(GameObject));
            MiningDrone drone = prefab.GetComponent<MiningDroneTurret>().drone.GetComponentInChildren<MiningDrone>(true);
            drone.Energy = energy;
            drone.EnergyDrainPerSecond = drainPerSecond;
        }

        static void StartWithMiningDrone(float energy = 100f, float drainPerSecond = 1f)
        {
            CombatWorld.StartFight(ship =>
            {
                MiningDronePrefab(energy, drainPerSecond);
                CombatWorld.Fit(ship, GameData.DroneHardpointTag, WeaponType.MiningDrone1);
            });
        }

        static Transform DroneBay { get { return SetStaticShipObject.shipTransformCache.Find(GameData.DroneHardpointTag); } }

        [Fact]
        public void Drones()
        {
            StartWithMiningDrone();

            // the turret on the drone bay has launched its drone from there; the ship counts it among its drones
            MiningDroneTurret turret = DroneBay.GetComponentInChildren<MiningDroneTurret>();
            Assert.NotNull(turret);
            MiningDrone drone = CombatWorld.Active<MiningDrone>().Single();
            Assert.Same(DroneBay, drone.droneIdlePosition);
            Assert.True(EngineHost.RunUntil(() => WeaponControl.weaponcontrol.ActiveDrones().Contains(drone), Frames(1f)));

            // it picks the nearest asteroid, flies to it and mines it through its turret
            Assert.True(EngineHost.RunUntil(() => drone.attacking != null, Frames(1f)));
            Asteroid rock = drone.attacking;
            Asteroid nearest = LevelScene.Asteroids.OrderBy(a => Vector3.Distance(a.transform.position, drone.transform.position)).First();
            Assert.Same(nearest, rock);
            float health = rock.health;
            Assert.True(EngineHost.RunUntil(() => turret.IsActivelyFiring, Frames(15f)));
            Assert.True(Vector3.Distance(drone.transform.position, rock.transform.position) <= drone.Range);
            EngineHost.Run(Frames(1f));
            Assert.InRange(health - rock.health, DroneDamage * 0.8f, DroneDamage * 1.05f);

            // until it breaks into resources
            Assert.True(EngineHost.RunUntil(() => rock.isdead, Frames(10f)));
            Assert.NotEmpty(CombatWorld.Active<Resource>());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ADroneAtItsBayStopsWorkToRechargeOnceBelowFourFifthsOfItsEnergy()
        {
            StartWithMiningDrone(energy: 3f, drainPerSecond: 1f);
            MiningDroneTurret turret = DroneBay.GetComponentInChildren<MiningDroneTurret>();
            MiningDrone drone = CombatWorld.Active<MiningDrone>().Single();
            Assert.True(EngineHost.RunUntil(() => turret.IsActivelyFiring, Frames(5f)));
            Asteroid rock = drone.attacking;
            Assert.True(Vector3.Distance(drone.transform.position, DroneBay.position) <= drone.dockRange);

            // working drains it; under four fifths, at the bay, it stops work and recharges
            Assert.True(EngineHost.RunUntil(() => drone.isRecharging, Frames(5f)));
            float oneFrame = drone.Energy * drone.EnergyPercentRechargePerSecond * EngineHost.FrameTime;
            Assert.InRange(drone.currentEnergy, 0.78f * drone.Energy, 0.8f * drone.Energy + oneFrame);
            EngineHost.Step();
            Assert.False(turret.IsActivelyFiring);
            Assert.Null(drone.attacking);
            float health = rock.health;

            // full again, it goes back to work
            Assert.True(EngineHost.RunUntil(() => !drone.isRecharging, Frames(5f)));
            Assert.Equal(health, rock.health);
            Assert.InRange(drone.currentEnergy, drone.Energy - 0.05f, drone.Energy);
            Assert.True(EngineHost.RunUntil(() => turret.IsActivelyFiring, Frames(5f)));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
