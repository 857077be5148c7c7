using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 3, 6 and 8 for every weapon and drone the hub sells: the hub's loadouts buy them (with RU from a
    /// paid pack) and fit them, a weapon's next level is bought on its hardpoint; each weapon row's prefab
    /// (Weapon/&lt;type&gt;), fitted to the first hardpoint, is given the waiting scout by WeaponControl and hurts it
    /// with what it fires; the point defence shoots down the scout's shots, the reclaimer feeds on its wreck.</summary>
    public class ArsenalTests : EngineTest
    {
        static ShipController Ship { get { return ShipController.control; } }

        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        [Fact]
        public void TheHubSellsEachWeaponAndDroneThroughItsLoadoutsAndTwoDronesFlyTogether()
        {
            LevelWorld.Mothership();
            // ten million RU, paid for in the hub's store
            GooglePlayBilling.AnswerPaid("starlost.ru.pack2");
            Tap(MothershipScene.StoreButton);
            Tap(MothershipScene.StoreButtons.Find(b => b.SKU == "starlost.ru.pack2").purchaseButton);
            Assert.True(Ship.Resources >= 10000000);

            LoadoutSubPanel[] panels = MothershipScene.GUI.panelLoadout.GetComponentsInChildren<LoadoutSubPanel>(true);
            for (int i = 0; i < GameData.ArsenalLoadouts.Length; i++)
            {
                // each loadout's "buy": every weapon in it bought, then the loadout fitted
                LoadoutPack pack = Ship.GetLoadOutByID(i);
                long ru = Ship.Resources;
                long cost = pack.hardpoints.Where(h => h.weapon != WeaponType.Nothing)
                    .Sum(h => (long)CombatController.combatcontroller.CalculateWeaponCost(Ship.GetWeaponUpgradeData(h.weapon).cost));
                Tap(MothershipScene.LoadoutButton);
                Tap(panels[i].BuyWeapon.GetComponentInChildren<Button>());
                Assert.Equal(ru - cost, Ship.Resources);
                foreach (LoadoutHardpointData h in pack.hardpoints)
                    Assert.Equal(h.weapon, Ship.GetHardpointData(h.location).currentWeaponType);
            }

            // the first loadout again, from storage (nothing to pay), to the level: both its drones fly
            long bank = Ship.Resources;
            Tap(MothershipScene.LoadoutButton);
            Tap(panels[0].loadButton.GetComponentInChildren<Button>());
            Assert.Equal(bank, Ship.Resources);
            Assert.Equal(WeaponType.MiningDrone1, Ship.GetHardpointData(GameData.SecondDroneHardpointTag).currentWeaponType);
            Assert.Equal(WeaponType.CollectorDrone1, Ship.GetHardpointData(GameData.DroneHardpointTag).currentWeaponType);
            MothershipScene.GUI.ClosePanel();
            Tap(MothershipScene.LaunchButton);
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == LevelScene.SceneName, 60));
            EngineHost.Run(5);
            Assert.Single(CombatWorld.Active<MiningDrone>());
            Assert.Single(CombatWorld.Active<CollectorDrone>());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AWeaponsNextLevelIsBoughtOnItsHardpointAndItsSaleGivesItsNanocoresBack()
        {
            // a player with level 2 weapons researched, RU, two nanocores and a missile launcher fitted
            LevelWorld.Mothership(() =>
            {
                Ship.turretLevel = 2;
                Ship.Resources = 100000;
                LootboxController.instance.RespawnCores = 2;
                Ship.GetHardpointData(GameData.HardpointTags[0]).currentWeaponType = WeaponType.Missile1;
            });
            HardpointData point = Ship.GetHardpointData(GameData.HardpointTags[0]);
            HardpointInfo info = MothershipScene.HardpointInfo;
            WeaponUpgradeHolder next = Ship.GetWeaponUpgradeData(WeaponType.Missile2);
            long ru = Ship.Resources;

            Tap(MothershipScene.HardpointPoint(point.location));
            Tap(info.upgradeButton);
            Assert.Equal(WeaponType.Missile2, point.currentWeaponType);
            Assert.Equal(ru - CombatController.combatcontroller.CalculateWeaponCost(next.cost), Ship.Resources);
            Assert.Equal(2 - next.nanoCost, LootboxController.instance.RespawnCores);
            Assert.Equal(next.nanoCost, LootboxController.instance.RespawnCoresActive);

            // sold: its RU and the nanocores in it
            ru = Ship.Resources;
            Tap(info.reclaimButton);
            Tap(MothershipScene.SellButton);
            Assert.Equal(ru + next.sellCost, Ship.Resources);
            Assert.Equal(2, LootboxController.instance.RespawnCores);
            Assert.Equal(0, LootboxController.instance.RespawnCoresActive);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EachWeaponUpgradesToARowThatExists()
        {
            WeaponUpgradeHolder[] rows = GameData.WeaponUpgrades();
            foreach (WeaponUpgradeHolder row in rows)
                Assert.True(row.weaponUpgradesTo == WeaponType.Nothing || rows.Any(r => r.weapType == row.weaponUpgradesTo), row.weapType + " upgrades to a weapon with no row");
        }
        /// <summary>The weapons rows that fire at enemies: all but the drones, the mining lasers, the tractor beams, the
        /// point defence and the reclaimer (each tested on its own).</summary>
        public static IEnumerable<object[]> EnemyWeapons()
        {
            WeaponType[] others = { WeaponType.MiningLaser1, WeaponType.MiningLaser2, WeaponType.TractorBeam1, WeaponType.TractorBeam2, WeaponType.VulkanAreaDefense1, WeaponType.Reclaimer1 };
            return GameData.WeaponUpgrades().Where(w => !w.DroneWeapon && !others.Contains(w.weapType)).Select(w => new object[] { w.weapType });
        }

        [Theory]
        [MemberData(nameof(EnemyWeapons))]
        public void EachWeaponFiresAtTheScoutAndHurtsIt(WeaponType weapon)
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], weapon));
            BaseWeapon turret = SetStaticShipObject.ship.transform.Find(GameData.HardpointTags[0]).GetComponentInChildren<BaseWeapon>();
            Assert.Equal(weapon, turret.weaponType);
            float before = LevelScene.Enemy.health;
            Assert.True(EngineHost.RunUntil(() => LevelScene.Enemy.health < before, Frames(6f)), weapon + " did not hurt the scout");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ThePointDefenceShootsDownTheScoutsShots()
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.VulkanAreaDefense1));
            // the scout's next shot: it goes back to its pool before it reaches the ship
            Assert.True(EngineHost.RunUntil(() => CombatWorld.Active<BaseEnemyProjectile>().Count > 0, Frames(5f)));
            BaseEnemyProjectile shot = CombatWorld.Active<BaseEnemyProjectile>()[0];
            Assert.True(EngineHost.RunUntil(() => !shot.isActive(), Frames(3f)));
            Assert.False(shot.hitPlayer);
            Assert.True(shot.LifeTime < shot.timeToLive);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheReclaimerTakesShieldAndPowerFromAnEnemyDestroyedNearby()
        {
            CombatWorld.StartFight(ship => CombatWorld.Fit(ship, GameData.HardpointTags[0], WeaponType.Reclaimer1));
            ShipController.control.gameShield = 0f;
            ShipController.control.gameFuel = ShipController.control.ShipFuel() / 2f;
            float fuel = ShipController.control.gameFuel;
            LevelScene.Enemy.DoDamage(null, 10000f, BaseProjectile.DamageType.Normal);
            Assert.True(EngineHost.RunUntil(() => ShipController.control.gameShield > 50f, Frames(0.5f)));
            Assert.True(ShipController.control.gameFuel > fuel + 50f);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
