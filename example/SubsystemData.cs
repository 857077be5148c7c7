// The subsystems beyond repair, death pulse and cloak, as the ship's tables hold them: the research that unlocks each
// (ShipController.systemUpgrades, isSubsystemUpgrade; ResearchItem buys it) and its data rows by level
// (ShipController.subSystemUpgrades: SubSystemSelect fits it, SubSystemInfo upgrades it). One of each per subsystem
// type with an SS* script; their HUD buttons are Prefabs' "Subsystem/<type>", their parts the level's (LevelScene).
using System.Collections.Generic;

public static partial class GameData
{
    /// <summary>Each further subsystem: the research that unlocks it, its type, its name.</summary>
    public static readonly (SystemUpgradeType research, SubSystemType subsystem, string name)[] FurtherSubsystems =
    {
        (SystemUpgradeType.Shotgun, SubSystemType.Shotgun, "Shotgun"),
        (SystemUpgradeType.Deployable, SubSystemType.DeployableTurret, "Deployable Pulse Laser"),
        (SystemUpgradeType.Mines, SubSystemType.Mine, "Mines"),
        (SystemUpgradeType.Blackhole, SubSystemType.BlackHoleGenerator, "Abyss Generator"),
        (SystemUpgradeType.MothershipStrike, SubSystemType.MothershipStrike, "Mothership Strike"),
        (SystemUpgradeType.PointDefense, SubSystemType.PointDefense, "Point Defense"),
        (SystemUpgradeType.Battery, SubSystemType.Battery, "Battery"),
        (SystemUpgradeType.DeployableRocket, SubSystemType.DeployableRocket, "Deployable Rocket"),
        (SystemUpgradeType.DeployableRail, SubSystemType.DeployableRail, "Deployable Railgun"),
        (SystemUpgradeType.DeployableDLA, SubSystemType.DeployableDLA, "Deployable Lightning Array"),
        (SystemUpgradeType.Alternator, SubSystemType.Alternator, "Alternator"),
        (SystemUpgradeType.Synthesizer, SubSystemType.Synthesizer, "Synthesizer"),
        (SystemUpgradeType.ForwardBeam, SubSystemType.ForwardBeam, "Forward Beam"),
        (SystemUpgradeType.TurboBoost, SubSystemType.TurboBoost, "Turbo Boost"),
        (SystemUpgradeType.Overclock, SubSystemType.Overclock, "Overclock"),
        (SystemUpgradeType.Teleport, SubSystemType.Teleport, "Teleport"),
        (SystemUpgradeType.QuantumMines, SubSystemType.QuantumMines, "Quantum Mines"),
        (SystemUpgradeType.PhaseBoost, SubSystemType.PhaseBoost, "Phase Boost"),
        (SystemUpgradeType.TemporalField, SubSystemType.TemporalField, "Temporal Field"),
        (SystemUpgradeType.TargetAcquisition, SubSystemType.TargetAcquisition, "Target Acquisition"),
        (SystemUpgradeType.RocketBarrage, SubSystemType.RocketBarrage, "Rocket Barrage"),
        (SystemUpgradeType.IonStorm, SubSystemType.IonStorm, "Ion Storm"),
    };

    /// <summary>The starting research rows (SystemUpgrades) and the research of each further subsystem.</summary>
    static UpgradeHolder[] WithSubsystemResearch(UpgradeHolder[] rows)
    {
        List<UpgradeHolder> all = new List<UpgradeHolder>(rows);
        foreach (var s in FurtherSubsystems)
        {
            // the further deployables stand on the deployable turret's research (their button needs it, SSDeployableTurret)
            bool deployable = s.subsystem == SubSystemType.DeployableRocket || s.subsystem == SubSystemType.DeployableRail || s.subsystem == SubSystemType.DeployableDLA;
            all.Add(Upgrade(s.research, 1, 10000, true, s.name + " subsystem.",
                deployable ? new[] { new UpgradeItem { upgradeItem = SystemUpgradeType.Deployable, level = 1 } } : new UpgradeItem[0]));
        }
        return all.ToArray();
    }

    /// <summary>The starting subsystem rows (SubSystemUpgrades) and levels 1 and 2 of each further subsystem.</summary>
    static SubSystemUpgradeHolder[] WithSubsystemRows(SubSystemUpgradeHolder[] rows)
    {
        List<SubSystemUpgradeHolder> all = new List<SubSystemUpgradeHolder>(rows);
        foreach (var s in FurtherSubsystems)
        {
            all.Add(SubSystemUpgrade(s.subsystem, 1, 10000, s.name));
            all.Add(SubSystemUpgrade(s.subsystem, 2, 30000, s.name));
        }
        return all.ToArray();
    }
}
