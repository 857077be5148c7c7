// The weapons and drones beyond the starting fit, as the ship's upgrade tables hold them (ShipController.weaponUpgrades),
// and the five loadouts the hub's loadout panel opens with (ShipController.loadoutData): the hub sells weapons through
// a loadout's "buy missing" (Loadout.BuyMissingWeapons), which buys each weapon the loadout names and the ship lacks,
// then fits the loadout; a weapon's later levels are bought on its hardpoint (HardpointInfo.UpgradeWeapon). Between
// them the five loadouts name every weapon and drone the hub sells at its first level.
using System.Collections.Generic;

public static partial class GameData
{
    /// <summary>The second drone point (HardpointData.DronePoint), beside the drone bay.</summary>
    public const string SecondDroneHardpointTag = "hpu11";

    /// <summary>The loadouts the hub opens with, by name: each names the weapons for the turret hardpoints (hpu4 to
    /// hpu10; none in the drone wings) and the drones for the two drone points (hpu11, hpu12).</summary>
    public static readonly (string name, WeaponType[] weapons, WeaponType[] drones)[] ArsenalLoadouts =
    {
        ("Kinetic", new[] { WeaponType.MassAccel1, WeaponType.Railgun1, WeaponType.FusionSabot1, WeaponType.Railswarm1, WeaponType.Autocannon1, WeaponType.VulkanAreaDefense1, WeaponType.Reclaimer1 },
            new[] { WeaponType.MiningDrone1, WeaponType.CollectorDrone1 }),
        ("Energy", new[] { WeaponType.IonCannon1, WeaponType.PlasmaPulse1, WeaponType.Lightning1, WeaponType.Flamer1, WeaponType.ThermalLance1, WeaponType.EMP1, WeaponType.Bleeder1 },
            new[] { WeaponType.LaserDrone1, WeaponType.RepairDrone1 }),
        ("Ordnance", new[] { WeaponType.Missile1, WeaponType.QuantumTorpedo1, WeaponType.AntimatterTorpedo1, WeaponType.RocketBarrage1, WeaponType.Minelayer1, WeaponType.OrbLauncher1, WeaponType.TemporalArtillery1 },
            new[] { WeaponType.PowerDrone1, WeaponType.RocketDrone1 }),
        ("Strike Drones", new WeaponType[0], new[] { WeaponType.HellfireDrone1, WeaponType.PlasmaDrone1 }),
        ("Storm Drones", new WeaponType[0], new[] { WeaponType.IonDrone1, WeaponType.LightningDrone1 }),
    };

    /// <summary>The starting rows (WeaponUpgrades) and a row per further weapon and drone.</summary>
    static WeaponUpgradeHolder[] WithArsenal(WeaponUpgradeHolder[] rows)
    {
        List<WeaponUpgradeHolder> all = new List<WeaponUpgradeHolder>(rows)
        {
            Nanocores(Weapon(WeaponType.Missile2, "Missile Launcher Mk II", 2, WeaponType.Nothing, 30000, 15000, false, 0.25f, 0.8f, 0.35f), 1),
            Nanocores(Weapon(WeaponType.MiningLaser2, "Mining Laser Mk II", 2, WeaponType.Nothing, 10000, 5000, false, 1f, 0.35f, 0.25f), 1),
            Nanocores(Weapon(WeaponType.TractorBeam2, "Tractor Beam Mk II", 2, WeaponType.Nothing, 10000, 5000, false, 1f, 0f, 0.15f), 1),
            Weapon(WeaponType.MassAccel1, "Mass Accelerator", 1, WeaponType.Nothing, 8000, 4000, false, 0.6f, 0.4f, 0.2f),
            Weapon(WeaponType.Railgun1, "Railgun", 1, WeaponType.Nothing, 15000, 7500, false, 0.2f, 0.7f, 0.4f),
            Weapon(WeaponType.Autocannon1, "Autocannon", 1, WeaponType.Nothing, 12000, 6000, false, 0.8f, 0.3f, 0.2f),
            Weapon(WeaponType.PlasmaPulse1, "Plasma Caster", 1, WeaponType.Nothing, 12000, 6000, false, 0.4f, 0.5f, 0.3f),
            Weapon(WeaponType.IonCannon1, "Ion Beam", 1, WeaponType.Nothing, 15000, 7500, false, 0.2f, 0.6f, 0.5f),
            Weapon(WeaponType.QuantumTorpedo1, "Quantum Torpedo", 1, WeaponType.Nothing, 20000, 10000, false, 0.2f, 0.8f, 0.5f),
            Weapon(WeaponType.FusionSabot1, "Fusion Sabot", 1, WeaponType.Nothing, 15000, 7500, false, 0.4f, 0.6f, 0.3f),
            Weapon(WeaponType.AntimatterTorpedo1, "Antimatter Torpedo", 1, WeaponType.Nothing, 25000, 12500, false, 0.15f, 0.9f, 0.6f),
            Weapon(WeaponType.Railswarm1, "Railswarm", 1, WeaponType.Nothing, 20000, 10000, false, 0.3f, 0.6f, 0.4f),
            Weapon(WeaponType.RocketBarrage1, "Hellfire Rockets", 1, WeaponType.Nothing, 18000, 9000, false, 0.7f, 0.4f, 0.3f),
            Weapon(WeaponType.EMP1, "EMP Launcher", 1, WeaponType.Nothing, 15000, 7500, false, 0.2f, 0.2f, 0.4f),
            Weapon(WeaponType.Lightning1, "Distributed Lightning Array", 1, WeaponType.Nothing, 20000, 10000, false, 1f, 0.5f, 0.5f),
            Weapon(WeaponType.Minelayer1, "Minelayer", 1, WeaponType.Nothing, 12000, 6000, false, 0.3f, 0.6f, 0.3f),
            Weapon(WeaponType.OrbLauncher1, "Orb Launcher", 1, WeaponType.Nothing, 18000, 9000, false, 0.2f, 0.5f, 0.4f),
            Weapon(WeaponType.Bleeder1, "Bleeder", 1, WeaponType.Nothing, 15000, 7500, false, 0.3f, 0.5f, 0.3f),
            Weapon(WeaponType.TemporalArtillery1, "Temporal Artillery", 1, WeaponType.Nothing, 20000, 10000, false, 0.3f, 0.5f, 0.4f),
            Weapon(WeaponType.Flamer1, "Flamer", 1, WeaponType.Nothing, 12000, 6000, false, 1f, 0.4f, 0.3f),
            Weapon(WeaponType.ThermalLance1, "Thermal Lance", 1, WeaponType.Nothing, 15000, 7500, false, 1f, 0.3f, 0.3f),
            Weapon(WeaponType.VulkanAreaDefense1, "Vulkan Area Defense", 1, WeaponType.Nothing, 12000, 6000, false, 1f, 0.1f, 0.3f),
            Weapon(WeaponType.Reclaimer1, "Reclaimer", 1, WeaponType.Nothing, 15000, 7500, false, 0.3f, 0f, 0.1f),
            Weapon(WeaponType.LaserDrone1, "Bandit Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.5f, 0.3f, 0.3f),
            Weapon(WeaponType.RepairDrone1, "Guardian Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.3f, 0f, 0.3f),
            Weapon(WeaponType.PowerDrone1, "Preserver Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.3f, 0f, 0.1f),
            Weapon(WeaponType.HellfireDrone1, "Hellfire Drone", 1, WeaponType.Nothing, 18000, 9000, true, 0.7f, 0.4f, 0.3f),
            Weapon(WeaponType.RocketDrone1, "Marauder Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.3f, 0.6f, 0.3f),
            Weapon(WeaponType.PlasmaDrone1, "Widowmaker Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.4f, 0.5f, 0.3f),
            Weapon(WeaponType.IonDrone1, "Lancer Drone", 1, WeaponType.Nothing, 18000, 9000, true, 0.2f, 0.6f, 0.5f),
            Weapon(WeaponType.LightningDrone1, "Titan Drone", 1, WeaponType.Nothing, 20000, 10000, true, 1f, 0.5f, 0.5f),
        };
        return all.ToArray();
    }

    /// <summary>A weapon part of whose price is in nanocores: a sale gives them back (nanoSellAmount, as sellCost gives
    /// back RU), so the nanocores spent on equipment (LootboxController.RespawnCoresActive) come back whole.</summary>
    static WeaponUpgradeHolder Nanocores(WeaponUpgradeHolder row, int nanocores)
    {
        row.nanoCost = nanocores;
        row.nanoSellAmount = nanocores;
        return row;
    }

    /// <summary>Fills the first loadouts with ArsenalLoadouts (the others stay empty).</summary>
    static void FillArsenalLoadouts(ShipController ship)
    {
        for (int i = 0; i < ArsenalLoadouts.Length; i++)
        {
            LoadoutPack pack = ship.loadoutData[i];
            pack.name = ArsenalLoadouts[i].name;
            for (int w = 0; w < ArsenalLoadouts[i].weapons.Length; w++)
                pack.hardpoints[w].weapon = ArsenalLoadouts[i].weapons[w];
            for (int d = 0; d < ArsenalLoadouts[i].drones.Length; d++)
                pack.hardpoints[System.Array.IndexOf(HardpointTags, d == 0 ? SecondDroneHardpointTag : DroneHardpointTag)].weapon = ArsenalLoadouts[i].drones[d];
        }
    }
}
