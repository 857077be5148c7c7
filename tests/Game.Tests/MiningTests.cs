using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 12, mining and resources: the player holds a finger on an asteroid, MovementControl aims the
    /// mining laser at it (WeaponControl.AimMiningLasers), the asteroid breaks into the level's resources, the
    /// tractor beam pulls them into the hold (CombatController.addResources: gameResources and gameCargo rise),
    /// and docking empties the hold into the ship's RU.</summary>
    public class MiningTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }
        static MiningLaser Laser { get { return SetStaticShipObject.ship.GetComponentInChildren<MiningLaser>(); } }

        /// <summary>Level one, the intro told, with a tractor beam on the third hardpoint.</summary>
        static void StartWithTractorBeam()
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[2], WeaponType.TractorBeam1));
        }

        /// <summary>Resources lying in the level.</summary>
        static Resource[] Loose() { return CombatWorld.Active<Resource>().Where(r => !r.IsSpent).ToArray(); }

        [Fact]
        public void MiningAndResources()
        {
            StartWithTractorBeam();
            Asteroid rock = LevelScene.Asteroids[0];
            Assert.Empty(Loose());

            // the finger held on the asteroid aims the mining laser at it until it breaks
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(rock.transform.position));
            Input.PressMouseButton(0);
            Assert.True(EngineHost.RunUntil(() => Laser.IsActivelyFiring, Frames(0.5f)));
            Assert.Same(rock, Laser.attacking);
            Assert.True(EngineHost.RunUntil(() => rock.isdead, Frames(10f)));
            Input.ReleaseMouseButton(0);
            Assert.Equal(LevelScene.ShipStart, CombatWorld.ShipPosition);

            // into the level's resources, the most valuable first: 2500 RU are two copper and one iron
            Assert.Equal(new[] { ResourceType.copper, ResourceType.copper, ResourceType.iron },
                Loose().Select(r => r.typeOfResource).OrderBy(t => t == ResourceType.iron));

            // the tractor beam pulls them into the hold
            float space = Loose()[0].spaceRequired;
            Assert.True(EngineHost.RunUntil(() => Ship.gameResources == rock.resourceQuantity, Frames(20f)));
            Assert.Equal(3 * space, Ship.gameCargo);
            Assert.Empty(Loose());
            Assert.True(rock == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnAsteroidExplodesOnlyOnceAndADeadOneCannotBeAimedAt()
        {
            StartWithTractorBeam();
            Asteroid rock = LevelScene.Asteroids[0];
            rock.isEasyAsteroid = true;
            int easy = Ship.gameEasyAsteroids;

            // aimed at, then rammed: it explodes, lets the laser go and drops its resources
            WeaponControl.weaponcontrol.AimMiningLasers(rock.transform.position, rock);
            EngineHost.Step();
            Assert.True(Laser.IsActivelyFiring);
            rock.ExplodeDefineDamage();
            Assert.True(rock.isdead);
            Assert.False(Laser.IsActivelyFiring);
            Assert.Equal(3, Loose().Length);
            Assert.Equal(easy + 1, Ship.gameEasyAsteroids);

            // rammed again, or aimed at again: nothing more
            rock.ExplodeDefineDamage();
            WeaponControl.weaponcontrol.AimMiningLasers(rock.transform.position, rock);
            EngineHost.Step();
            Assert.False(Laser.IsActivelyFiring);
            Assert.Equal(3, Loose().Length);
            Assert.Equal(easy + 1, Ship.gameEasyAsteroids);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AMiningLaserReachesOnlyAsteroidsWithinItsRange()
        {
            CombatWorld.StartFight();
            MiningLaser laser = Laser;
            Asteroid rock = LevelScene.Asteroids[0];
            Vector3 near = rock.transform.position;
            Vector3 far = laser.transform.position + (near - laser.transform.position).normalized * (laser.Range + 5f);

            // tapped out of its range: not aimed
            rock.transform.position = far;
            WeaponControl.weaponcontrol.AimMiningLasers(far, rock);
            EngineHost.Step();
            Assert.False(laser.IsActivelyFiring);

            // tapped in range, it fires; once the asteroid drifts out of reach its beam finds nothing and stops
            rock.transform.position = near;
            WeaponControl.weaponcontrol.AimMiningLasers(near, rock);
            EngineHost.Step();
            Assert.True(laser.IsActivelyFiring);
            rock.transform.position = far;
            EngineHost.Run(2);
            Assert.False(laser.IsActivelyFiring);
            Assert.Null(laser.attacking);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheHoldTakesResourcesOnlyUpToItsCapacity()
        {
            CombatWorld.StartFight();
            System.Func<Resource> iron = () =>
            {
                Resource r = ResourcePool.resourcepool.GetResource(ResourceType.iron);
                r.Spawn(CombatWorld.ShipPosition);
                return r;
            };
            float capacity = Ship.ShipCargo();
            Ship.gameResources = 0;

            // room for it: its value and its space
            Resource first = iron();
            Ship.gameCargo = 0f;
            CombatController.combatcontroller.addResources(first);
            Assert.Equal(first.Value, Ship.gameResources);
            Assert.Equal(first.spaceRequired, Ship.gameCargo);

            // room for part of it: its value, the hold full
            Resource second = iron();
            Ship.gameCargo = capacity - second.spaceRequired / 2f;
            CombatController.combatcontroller.addResources(second);
            Assert.Equal(first.Value + second.Value, Ship.gameResources);
            Assert.Equal(capacity, Ship.gameCargo);

            // a full hold: nothing taken, the resource is spent all the same
            Resource third = iron();
            CombatController.combatcontroller.addResources(third);
            Assert.Equal(first.Value + second.Value, Ship.gameResources);
            Assert.Equal(capacity, Ship.gameCargo);
            Assert.True(third.IsSpent);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DockingEmptiesTheHoldIntoTheShipsResources()
        {
            CombatWorld.StartFight();
            long bank = Ship.Resources;
            long collected = LevelScene.Spawner.curlevel.resourcesCollected;
            Ship.gameResources = 2500;
            Ship.gameCargo = 150f;
            Ship.gameFuel = 1000f;

            // a finger kept on the mothership's dock, behind the ship's start: the ship flies in and unloads
            Input.PressMouseButton(0);
            System.Func<bool> unloaded = () =>
            {
                Input.SetMousePosition(LevelWorld.ScreenPoint(LevelScene.Dock.transform.position));
                return Ship.gameResources == 0;
            };
            Assert.True(EngineHost.RunUntil(unloaded, Frames(8f)));
            Input.ReleaseMouseButton(0);
            Assert.Equal(0f, Ship.gameCargo);
            Assert.Equal(bank + 2500, Ship.Resources);
            Assert.Equal(2500, Ship.totalResourcesMine);
            Assert.Equal(collected + 2500, LevelScene.Spawner.curlevel.resourcesCollected);
            Assert.True(Ship.gameFuel > 1000f);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
