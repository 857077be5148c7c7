/*
 * These tests drive the ship's subsystems through the HUD in a running engine, with an active
 * subsystem pressed and a passive one powered. Each test first fits the subsystems and starts
 * level one through FlyWithSubsystems. It then acts through EventSystem.Click, key presses or
 * direct calls, advances time with EngineHost.Run, Step or RunUntil, and reads the effects off the
 * shared singletons ShipController.control and CombatController.combatcontroller. Every test ends
 * by checking that the engine logged no exceptions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 7: the ship's subsystems from their HUD buttons: an active one pressed (SubSystemButton →
    /// CombatController.Activate* → its effect, its fuel, its cooldown) and a passive one lit while powered.</summary>
    public class SubsystemTests : EngineTest
    {
        /// <summary>The level with the intro told and the subsystems fitted: repair (1), death pulse (2), cloak (3), synthesizer (4).</summary>
        static void FlyWithSubsystems()
        {
            // Levels and slot types are written between Startup and NewGame, so they are already
            // in place when the level starts.
            LevelWorld.Startup();
            ShipController ship = ShipController.control;
            ship.deathPulseLevel = 1;
            ship.cloakLevel = 1;
            ship.SynthesizerLevel = 1;
            ship.subSystemData[1].subSystemType = SubSystemType.DeathPulse;
            ship.subSystemData[2].subSystemType = SubSystemType.Cloak;
            ship.subSystemData[3].subSystemType = SubSystemType.Synthesizer;
            // Sets only the flag tagged introTold in the first level's story and clears every
            // other flag there.
            foreach (StoryFlag flag in StoryController.controller.levelStory[0].flags) flag.set = flag.tag == "introTold";
            LevelWorld.NewGame(GameData.LevelOneTag);
            // Frames turns seconds into a frame count, so this runs 1.2 seconds of play before the
            // test acts.
            EngineHost.Run(Frames(1.2f));
        }

        /// <summary>
        /// With its movement AI ignored and strafe force zero, the spawned scout stays at its
        /// offset from the ship, so distances stay fixed.
        /// </summary>
        static DummyTarget Scout(Vector3 offset)
        {
            GameObject prefab = (GameObject)Resources.Load("Enemy/" + EnemyTypes.ScoutShip, typeof(GameObject));
            DummyTarget scout = Object.Instantiate(prefab).GetComponent<DummyTarget>();
            scout.transform.position = LevelScene.Ship.transform.position + offset;
            scout.ignoreMovementAI = true;
            scout.strafeForce = 0f;
            return scout;
        }

        static Button ButtonAt(SubSystemLocation location) { return LevelWorld.SubsystemButton(location).abilityButton; }

        [Fact]
        public void Subsystems()
        {
            FlyWithSubsystems();
            // the waiting scout out of the way: only the two placed here count
            LevelScene.Enemy.transform.position = new Vector3(500f, 0f, 500f);
            // The near scout is 20 units to one side and the far one 40 units to the other, so the
            // pulse's reach must fall between those distances.
            DummyTarget near = Scout(new Vector3(20f, 0f, 0f));
            DummyTarget far = Scout(new Vector3(-40f, 0f, 0f));
            // Two frames let the new scouts start up before the far one's health is read as the
            // baseline.
            EngineHost.Run(2);
            float farHealth = far.health;
            float fuel = ShipController.control.gameFuel;
            Button pulse = ButtonAt(SubSystemLocation.Location2);
            Assert.True(pulse.interactable);

            Assert.True(EventSystem.Click(pulse.gameObject));
            // The fuel drop must be at least the pulse's usage and at most one unit more.
            Assert.InRange(fuel - ShipController.control.gameFuel, ShipController.control.DeathPulseFuelUsage(), ShipController.control.DeathPulseFuelUsage() + 1f);
            EngineHost.Run(Frames(2f));

            Assert.True(near.IsDead());
            Assert.Equal(farHealth, far.health);
            // Two seconds after the press, the pulse is still recharging.
            Assert.False(pulse.interactable);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheDeathPulseDestroysTheScoutsShot()
        {
            FlyWithSubsystems();
            // the scout's next shot, on its way: the pulse's wave meets it before it reaches the ship
            Assert.True(EngineHost.RunUntil(() => CombatWorld.Active<BaseEnemyProjectile>().Count > 0, Frames(5f)));
            BaseEnemyProjectile shot = CombatWorld.Active<BaseEnemyProjectile>()[0];
            Assert.True(EventSystem.Click(ButtonAt(SubSystemLocation.Location2).gameObject));
            // The shot must go inactive within a second, and hitPlayer staying false shows that
            // the pulse ended it before it reached the ship.
            Assert.True(EngineHost.RunUntil(() => !shot.isActive(), Frames(1f)));
            Assert.False(shot.hitPlayer);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ActiveSubsystemRechargesAfterItsCooldownAndNeedsItsFuel()
        {
            FlyWithSubsystems();
            SubSystemButton button = LevelWorld.SubsystemButton(SubSystemLocation.Location2);
            float cooldown = ShipController.control.DeathPulseTime();
            Assert.True(EventSystem.Click(button.abilityButton.gameObject));

            // while it recharges its button is off: a press does nothing
            EngineHost.Step();
            // Fuel is read after the step, so only the second press is measured.
            float fuel = ShipController.control.gameFuel;
            Assert.False(button.abilityButton.interactable);
            EventSystem.Click(button.abilityButton.gameObject);
            // A press on the disabled button may use less than one unit of fuel.
            Assert.True(fuel - ShipController.control.gameFuel < 1f);
            // At cooldown minus one second the button is still off, but the slider is already
            // between 0.9 and 1. For a 10 s cooldown that check falls at 9 s.
            EngineHost.Run(Frames(cooldown - 1f));
            Assert.False(button.abilityButton.interactable);
            Assert.InRange(button.abilitySlider.value, 0.9f, 1f);
            // This runs half a second past the end of the cooldown.
            EngineHost.Run(Frames(1.5f));
            Assert.True(button.abilityButton.interactable);

            // not enough fuel for a pulse: the button stays off and the pulse does not fire
            ShipController.control.gameFuel = ShipController.control.DeathPulseFuelUsage() - 1f;
            EngineHost.Step();
            Assert.False(button.abilityButton.interactable);
            fuel = ShipController.control.gameFuel;
            ((SSDeathPulse)button).ActivateDeathPulse();
            Assert.True(ShipController.control.gameFuel > fuel - 1f);

            // a stunned ship can use none of its subsystems
            ShipController.control.gameFuel = ShipController.control.ShipFuel();
            CombatController.combatcontroller.StunHit(1f);
            EngineHost.Run(2);
            Assert.False(button.abilityButton.interactable);
            EngineHost.Run(Frames(1.2f));
            Assert.True(button.abilityButton.interactable);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void CloakHidesTheShipFromEnemiesForItsTime()
        {
            FlyWithSubsystems();
            Assert.True(CombatController.combatcontroller.CanEnemyFire());
            float fuel = ShipController.control.gameFuel;

            Assert.True(EventSystem.Click(ButtonAt(SubSystemLocation.Location3).gameObject));
            Assert.True(CombatController.combatcontroller.IsPlayerCloaked());
            // While cloaked, neither side can fire.
            Assert.False(CombatController.combatcontroller.CanEnemyFire());
            Assert.False(CombatController.combatcontroller.CanPlayerFire());
            Assert.InRange(fuel - ShipController.control.gameFuel, ShipController.control.CloakFuelUsage(), ShipController.control.CloakFuelUsage() + 1f);

            float time = ShipController.control.CloakAbilityTime();
            // Checks 0.2 s before and 0.2 s after the cloak's time, bracketing its end.
            EngineHost.Run(Frames(time - 0.2f));
            Assert.True(CombatController.combatcontroller.IsPlayerCloaked());
            EngineHost.Run(Frames(0.4f));
            Assert.False(CombatController.combatcontroller.IsPlayerCloaked());
            Assert.True(CombatController.combatcontroller.CanEnemyFire());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RepairMendsAShareOfTheHullUpToFullFromButtonOrKey()
        {
            FlyWithSubsystems();
            float max = ShipController.control.ShipHealth();
            // At half health the expected result is max × (0.5 + RepairValue) ± 1. For example,
            // max 100 and RepairValue 0.25 give 75.
            ShipController.control.gameHealth = max * 0.5f;
            float fuel = ShipController.control.gameFuel;

            Assert.True(EventSystem.Click(ButtonAt(SubSystemLocation.Location1).gameObject));
            Assert.InRange(ShipController.control.gameHealth, max * (0.5f + ShipController.control.RepairValue()) - 1f, max * (0.5f + ShipController.control.RepairValue()) + 1f);
            Assert.InRange(fuel - ShipController.control.gameFuel, ShipController.control.RepairFuelUsage(), ShipController.control.RepairFuelUsage() + 1f);

            // the key of its location works as the button does, once it has recharged; the hull never goes past full
            EngineHost.Run(Frames(ShipController.control.RepairTime() + 0.5f));
            // Ten below full, any repaired share above 10 must stop at max.
            ShipController.control.gameHealth = max - 10f;
            // Press and release fall on separate steps, so the key acts as a single tap.
            Input.PressKey(KeyCode.Alpha1);
            EngineHost.Step();
            Input.ReleaseKey(KeyCode.Alpha1);
            EngineHost.Step();
            Assert.Equal(max, ShipController.control.gameHealth);
            Assert.False(ButtonAt(SubSystemLocation.Location1).interactable);
            // A timeScale of 1 shows the key press did not pause or slow the game.
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void PassiveSubsystemIsLitAndWorksOnlyWhilePowered()
        {
            FlyWithSubsystems();
            // Takes the first passive subsystem under the GUI report, which must sit at Location4.
            SubSystemPassive synthesizer = GuiController.report.GetComponentInChildren<SubSystemPassive>();
            Assert.Equal(SubSystemLocation.Location4, synthesizer.subsystemLocation);
            Assert.True(synthesizer.graphicsActive);
            Assert.True(synthesizer.activeRing.activeSelf);
            // When lit, the icon shows the buttonTextUp colour of its own scheme.
            Assert.Equal(ColourController.instance.byTag(synthesizer.iconColourScheme).buttonTextUp, synthesizer.icon.color);
            Assert.True(CombatController.combatcontroller.synthesizerActive);

            // while powered it mends the hull, burning fuel
            float max = ShipController.control.ShipHealth();
            ShipController.control.gameHealth = max * 0.5f;
            // Two powered seconds must raise health by more than one unit.
            EngineHost.Run(Frames(2f));
            Assert.True(ShipController.control.gameHealth > max * 0.5f + 1f);

            // out of fuel: dark, switched off, no more mending
            ShipController.control.gameFuel = 0f;
            // Two frames with zero fuel let the synthesizer switch off and darken.
            EngineHost.Run(2);
            Assert.False(synthesizer.graphicsActive);
            Assert.False(synthesizer.activeRing.activeSelf);
            Assert.False(CombatController.combatcontroller.synthesizerActive);
            float health = ShipController.control.gameHealth;
            EngineHost.Run(Frames(1f));
            // With the synthesizer off, a further second leaves health exactly unchanged.
            Assert.Equal(health, ShipController.control.gameHealth);

            // powered again it lights up, but a stun darkens it
            ShipController.control.gameFuel = ShipController.control.ShipFuel();
            // After the refill the synthesizer lights again, and a one-second stun darkens it
            // within two frames.
            EngineHost.Run(2);
            Assert.True(synthesizer.graphicsActive);
            CombatController.combatcontroller.StunHit(1f);
            EngineHost.Run(2);
            Assert.False(synthesizer.graphicsActive);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
