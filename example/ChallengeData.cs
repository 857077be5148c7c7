// The challenges beyond the survival one, one for each other victory rule of the challenge scripts: prospecting
// (ResourceVictory: RU gathered into the hold), the race (LocationVictory: the checkpoint, then the finish) and
// demolition (DamageVictory: damage dealt to a capital ship and its escort). Each has an easy, a normal and an insane
// mission, each with its fixed loadout and a time limit that a player who does nothing runs out of. The missions'
// objects (asteroids, checkpoints, the capital ship's spawner, the rules) are the challenge scene's (ChallengeMissions).
public static partial class GameData
{
    public const string ProspectorTag = "prospectorOne", RaceTag = "raceOne", DemolitionTag = "demolitionOne";

    /// <summary>FillChallenges calls it: the stats, type icons and challenges beyond the survival one.</summary>
    static void FillOtherChallenges(ChallengeController challenges, HardpointData[] hardPoints, SubSystemData[] subSystems, UpgradeHolder[] upgrades)
    {
        challenges.stats = new[]
        {
            challenges.stats[0], challenges.stats[1], challenges.stats[2],
            new ChallengeController.ChallengeStat { tag = ChallengeController.ChallengeStatType.ResourcesGathered, label = "Gathered", valueTemplate = "{[VAL]} RU" },
            new ChallengeController.ChallengeStat { tag = ChallengeController.ChallengeStatType.DistanceTravelled, label = "Distance", valueTemplate = "{[VAL]}" },
        };
        challenges.icons = new[]
        {
            challenges.icons[0],
            new ChallengeController.TypeIcons { type = ChallengeController.ChallengeType.TimedMining, icon = null },
            new ChallengeController.TypeIcons { type = ChallengeController.ChallengeType.Race, icon = null },
            new ChallengeController.TypeIcons { type = ChallengeController.ChallengeType.Boss, icon = null },
        };
        challenges.challenges = new[]
        {
            challenges.challenges[0],
            Challenge(ProspectorTag, "Prospector", "Fill the hold before the time runs out.", ChallengeController.ChallengeType.TimedMining, 2,
                ChallengeController.ChallengeStatType.ResourcesGathered, "Mine the asteroids and gather their RU.", "Hold a finger on an asteroid to mine it.",
                Missions(hardPoints, subSystems, upgrades, "Prospector", WeaponType.Laser1, WeaponType.MiningLaser1, WeaponType.TractorBeam1)),
            Challenge(RaceTag, "Race", "Fly through the checkpoint to the finish.", ChallengeController.ChallengeType.Race, 3,
                ChallengeController.ChallengeStatType.DistanceTravelled, "Reach the checkpoint, then the finish, in time.", "The finish opens once the checkpoint is passed.",
                Missions(hardPoints, subSystems, upgrades, "Race", WeaponType.Laser1)),
            Challenge(DemolitionTag, "Demolition", "Wreck the capital ship before the time runs out.", ChallengeController.ChallengeType.Boss, 4,
                ChallengeController.ChallengeStatType.DamageDealt, "Deal the damage asked for to the capital ship and its escort.", "Its turrets outrange your guns: close in.",
                Missions(hardPoints, subSystems, upgrades, "Demolition", WeaponType.Laser1, WeaponType.Missile1)),
        };
    }

    static ChallengeController.ChallengeHolder Challenge(string tag, string name, string description, ChallengeController.ChallengeType type, int priority,
        ChallengeController.ChallengeStatType stat, string rules, string hint, ChallengeController.ChallengeMissionHolder[] missions)
    {
        foreach (ChallengeController.ChallengeMissionHolder mission in missions)
        {
            mission.description = description;
            mission.rules = rules;
            mission.hints = new[] { hint };
        }
        return new ChallengeController.ChallengeHolder
        {
            tag = tag, name = name, description = description + "\\nThe loadout is fixed.", unlockLevelTag = LevelOneTag,
            challengeType = type, priority = priority, stats = new[] { stat, ChallengeController.ChallengeStatType.TimeTaken }, missions = missions
        };
    }

    /// <summary>A challenge's easy, normal and insane missions (GameData.Mission's rewards and unlocks), flying the
    /// given weapons on the first hardpoints.</summary>
    static ChallengeController.ChallengeMissionHolder[] Missions(HardpointData[] hardPoints, SubSystemData[] subSystems, UpgradeHolder[] upgrades,
        string name, params WeaponType[] weapons)
    {
        ChallengeController.ChallengeMissionHolder[] missions =
        {
            Mission("Easy", ChallengeController.ChallengeMode.Easy, LevelOneTag, 10000, 1, hardPoints, subSystems, upgrades),
            Mission("Normal", ChallengeController.ChallengeMode.Normal, LevelTwoTag, 25000, 2, hardPoints, subSystems, upgrades),
            Mission("Insane", ChallengeController.ChallengeMode.Insane, LevelTwoTag, 50000, 3, hardPoints, subSystems, upgrades),
        };
        foreach (ChallengeController.ChallengeMissionHolder mission in missions)
        {
            mission.name = name + " (" + mission.tag + ")";
            mission.loadout.name = name + " " + mission.tag;
            for (int i = 0; i < mission.loadout.hardpoints.Length; i++)
                mission.loadout.hardpoints[i].weapon = i < weapons.Length ? weapons[i] : WeaponType.Nothing;
        }
        return missions;
    }
}
