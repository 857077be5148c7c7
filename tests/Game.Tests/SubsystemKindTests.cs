using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 7 for each subsystem the hub researches beyond repair, death pulse and cloak (SubsystemTests): each
    /// is researched and fitted in the hub (ResearchItem, SubSystemSelect), then in level one its HUD button does what
    /// its part does: a weapon hurts the scout, a deployable turret or mine is dropped, a boost changes the combat
    /// controller's state, a battery or alternator refills the power.</summary>
    public class SubsystemKindTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }

        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        [Fact]
        public void EachSubsystemIsResearchedThenFittedInTheHub()
        {
            LevelWorld.Mothership(() => Ship.Resources = 1000000);
            Tap(MothershipScene.UpgradeButton);
            foreach (var s in GameData.FurtherSubsystems)
            {
                // researched: its research point, then the research button (the panel closes with its exit clip)
                Tap(MothershipScene.UpgradePoint(s.research, 1).GetComponent<Button>());
                Tap(MothershipScene.Research.researchButton);
                Assert.Equal(1, Ship.CurrentSubSystemLevel(s.subsystem));
                EngineHost.Run(Frames(0.6f));
            }
            Tap(MothershipScene.TurretButton);
            SubSystemSelect select = MothershipScene.SubSystemSelect;
            foreach (var s in GameData.FurtherSubsystems)
            {
                // fitted: the second location's point, its tab, install; then taken off again for the next one
                Tap(MothershipScene.SubSystemPoints.Find(p => p.location == SubSystemLocation.Location2).GetComponent<Button>());
                Tap(select.GetComponentsInChildren<SubSystemTab>(true).First(t => t.systemType == s.subsystem).GetComponent<Button>());
                Assert.True(select.selectButton.interactable, s.subsystem + " cannot be installed");
                Tap(select.selectButton);
                Assert.Equal(s.subsystem, Ship.GetSubSystemTypeAtLocation(SubSystemLocation.Location2));
                MothershipScene.SubSystemInfo.RemoveSubSystem();
                EngineHost.Run(Frames(0.6f));
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>Level one, the intro told, the subsystem researched and fitted at the second location, the pulse
        /// laser off the ship and the waiting scout at offset from the ship.</summary>
        static void FlyWith(SubSystemType type, SystemUpgradeType research, Vector3 scoutOffset)
        {
            LevelWorld.Startup();
            Ship.SetUpgradeLevel(research, 1);
            foreach (UpgradeItem needed in Ship.GetUpgradeData(research, 1).prerequisites)
                Ship.SetUpgradeLevel(needed.upgradeItem, needed.level);
            Ship.subSystemData[1].subSystemType = type;
            Ship.GetHardpointData(GameData.HardpointTags[0]).currentWeaponType = WeaponType.Nothing;
            LevelWorld.SetFlags("introTold");
            LevelWorld.NewGame(GameData.LevelOneTag);
            EngineHost.Run(Frames(1.2f));
            LevelScene.Enemy.transform.position = CombatWorld.ShipPosition + scoutOffset;
            EngineHost.Step();
        }

        static SystemUpgradeType Research(SubSystemType type)
        {
            return GameData.FurtherSubsystems.First(s => s.subsystem == type).research;
        }

        [Theory]
        [InlineData(SubSystemType.ForwardBeam)]
        [InlineData(SubSystemType.Shotgun)]
        [InlineData(SubSystemType.IonStorm)]
        [InlineData(SubSystemType.RocketBarrage)]
        [InlineData(SubSystemType.BlackHoleGenerator)]
        [InlineData(SubSystemType.MothershipStrike)]
        [InlineData(SubSystemType.DeployableTurret)]
        [InlineData(SubSystemType.DeployableRail)]
        [InlineData(SubSystemType.DeployableRocket)]
        [InlineData(SubSystemType.DeployableDLA)]
        [InlineData(SubSystemType.Mine, 1.5f)]
        [InlineData(SubSystemType.QuantumMines, 1.5f)]
        public void EachWeaponSubsystemHurtsTheScoutFromItsButton(SubSystemType type, float scoutAhead = 4f)
        {
            FlyWith(type, Research(type), new Vector3(0f, 0f, scoutAhead));
            float before = LevelScene.Enemy.health;
            Tap(LevelWorld.SubsystemButton(SubSystemLocation.Location2).abilityButton);
            Assert.True(EngineHost.RunUntil(() => LevelScene.Enemy.health < before, Frames(6f)), type + " did not hurt the scout");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(SubSystemType.TurboBoost)]
        [InlineData(SubSystemType.Overclock)]
        [InlineData(SubSystemType.TemporalField)]
        [InlineData(SubSystemType.TargetAcquisition)]
        [InlineData(SubSystemType.PointDefense)]
        [InlineData(SubSystemType.Battery)]
        [InlineData(SubSystemType.Teleport)]
        public void EachShipSubsystemChangesTheShipFromItsButton(SubSystemType type)
        {
            FlyWith(type, Research(type), new Vector3(0f, 0f, 20f));
            CombatController combat = CombatController.combatcontroller;
            // a bigger power core (the teleport takes more than the first one holds), half of it full
            Ship.powerLevel = 1;
            Ship.ClearUpgradeCalculations();
            Ship.gameFuel = type == SubSystemType.Teleport ? Ship.ShipFuel() : Ship.ShipFuel() / 2f;
            float fuel = Ship.gameFuel;
            Func<bool> done = type switch
            {
                SubSystemType.TurboBoost => () => combat.turboWeapon.TurboSpeedMultiplier() > 1f,
                SubSystemType.Overclock => () => combat.cooldownBonus > 1f,
                SubSystemType.TemporalField => () => combat.temporalFieldTimeSlowAmount < 1f,
                SubSystemType.TargetAcquisition => () => combat.targetAcquisitionAmount > 1f,
                SubSystemType.PointDefense => () => combat.pointDefenseWeapon.gameObject.activeSelf,
                SubSystemType.Battery => () => Ship.gameFuel > fuel + 100f,
                // home: near the base at the origin
                _ => () => CombatWorld.ShipPosition.magnitude < 6f,
            };
            EngineHost.Step();
            Assert.False(done());
            Tap(LevelWorld.SubsystemButton(SubSystemLocation.Location2).abilityButton);
            Assert.True(EngineHost.RunUntil(done, Frames(3f)), type + " did nothing");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ThePassiveSubsystemsWorkWhileFitted()
        {
            // the alternator at the second location refills the power, the phase boost at the third is on
            LevelWorld.Startup();
            Ship.SetUpgradeLevel(SystemUpgradeType.Alternator, 1);
            Ship.SetUpgradeLevel(SystemUpgradeType.PhaseBoost, 1);
            Ship.subSystemData[1].subSystemType = SubSystemType.Alternator;
            Ship.subSystemData[2].subSystemType = SubSystemType.PhaseBoost;
            LevelWorld.SetFlags("introTold");
            LevelWorld.NewGame(GameData.LevelOneTag);
            EngineHost.Run(Frames(1.2f));
            Assert.True(CombatController.combatcontroller.alternatorActive);
            Assert.True(CombatController.combatcontroller.phaseBoost);
            Ship.gameFuel = Ship.ShipFuel() / 2f;
            float fuel = Ship.gameFuel;
            EngineHost.Run(Frames(2f));
            Assert.True(Ship.gameFuel > fuel + 10f);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
