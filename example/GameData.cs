// The game data the scenes hold (what the inspector and the project's assets give the scripts), in its
// plainest working form: a few rows of each table, enough for every job to have something to work on.
// The scene builders call the Fill methods on the scripts before they wake; other scenes and the tests
// read the same data from here.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameData
{
    // ---- levels ----
    public const string LevelOneTag = "levelOne";
    /// <summary>
    /// Level two's tag picks the boss objectives in Objectives and names level two's story row. It
    /// also gates easy endless (easySectorRequirement) and is the unlock level of the Normal and
    /// Insane survival missions.
    /// </summary>
    public const string LevelTwoTag = "levelTwo";
    /// <summary>The scene of level one (LevelData.levelResource); the level scene registers it.</summary>
    public const string LevelOneScene = "Level1";
    /// <summary>
    /// Only level two's LevelData row uses this scene; the endless and challenge rows reuse
    /// LevelOneScene.
    /// </summary>
    public const string LevelTwoScene = "Level2";
    /// <summary>Tags of the LevelData rows ShipController.NewGame finds for the modes (ShipController.customLevel).</summary>
    public const string EndlessTag = "endless";
    /// <summary>
    /// The challenge row keyed by this tag loads LevelOneScene as its level, with ChallengeScene
    /// loaded over it.
    /// </summary>
    public const string ChallengeTag = "challenge";
    /// <summary>The challenge scene (ChallengeController.OnLevelLoaded waits for a scene of this name): the challenge's
    /// own objects, loaded over the challenge level (ChallengeScene).</summary>
    public const string ChallengeScene = "challenge";

    /// <summary>The story flags of level one (StoryController.levelStory), in the order they come up.</summary>
    public static readonly string[] LevelOneFlags = { "introTold", "firstAsteroidMined", "enemiesArrived", "enemiesDefeated", "levelComplete" };
    /// <summary>The chapters of level one's story (Resources "Story/levelOne"): intro sets introTold,
    /// enemiesArrive sets enemiesArrived, levelComplete sets levelComplete.</summary>
    public static readonly string[] LevelOneChapters = { "intro", "enemiesArrive", "levelComplete" };

    /// <summary>The ship's hardpoints, in the order of ShipController.hardPoints (and HardpointLocation).</summary>
    public static readonly string[] HardpointTags = { "hpu4", "hpu5", "hpu6", "hpu7", "hpu8", "hpu9", "hpu10", "hpu11", "hpu12" };
    /// <summary>The drone point (HardpointData.DronePoint).</summary>
    public const string DroneHardpointTag = "hpu12";

    /// <summary>The tags of the pooled effects (EffectsController children). The defaults of the scripts' tag fields
    /// come first, then the tags the scene's prefabs use. Other scenes add theirs before the start-up scene loads.</summary>
    public static readonly List<string> EffectTags = new List<string>
    {
        "enemyDespawn", "chilledEnemy", "frozenEnemy", "projectileDeath", "DroneRecharge", "DronePowerOut",
        "bossteleport", "poseidonteleport", "temporalFortressTeleport",
        "laserMuzzle", "laserHit", "missileMuzzle", "missileHit", "missileTrail", "miningHit",
        "explosionSmall", "explosionLarge", "asteroidExplosion", "enemyExplosion", "enemyHit",
        "playerHit", "shieldHit", "playerDeath", "playerRespawn", "resourcePickup"
    };

    /// <summary>The GUI sounds AudioController.PlayGuiItem is asked for.</summary>
    public static readonly string[] GuiSoundTags = { "ButtonPress", "EndlessOuttaTime", "EndlessWaveStart", "EndlessCashOut", "EndlessWaveEnd", "EndlessWaveFailed" };

    // ---- ShipController ----

    public static void FillShip(ShipController ship)
    {
        // Starting base stats of a new ship; these are the plain values before any system upgrade
        // or lootbox bonus is applied.
        ship.baseHealth = 2000f;
        ship.baseFuel = 10000f;
        ship.baseCargo = 2500f;
        ship.baseSpeed = 1000f;
        ship.baseTurningSpeed = 300f;
        ship.baseShield = 1000f;
        // the project's layers keep their numbers (the tag manager's order, Prefabs.LayerNames) whoever names one first
        foreach (string layer in Prefabs.LayerNames) LayerMask.NameToLayer(layer);
        // GetMask builds a bit mask from the layer's number, so it has to run after the loop above
        // has fixed every layer's number.
        ship.asteroidMask = LayerMask.GetMask("Asteroids");

        // The starting 25,000 RU is exactly the unlockCost of level two's row in Levels, so a new
        // player can afford that one purchase.
        ship.Resources = 25000;
        // New games start on level one, the only story row in Levels that is unlocked and
        // purchased from the start.
        ship.currentLevel = LevelOneTag;
        // Empty rather than one of the mode tags (EndlessTag, ChallengeTag), so no endless or
        // challenge row is chosen.
        ship.customLevel = string.Empty;
        // Turret level 1 matches the "Unlocks level 2 weapons" upgrade being the next step, and
        // the challenge loadouts also set Turret to 1.
        ship.turretLevel = 1;
        // Repair level 1 goes with the Repair subsystem already fitted at Location1 in SubSystems.
        ship.RepairLevel = 1;

        // The tables are built fresh on each call, so two ships filled this way share no arrays.
        ship.hardPoints = HardPoints();
        ship.weaponUpgrades = WeaponUpgrades();
        ship.systemUpgrades = SystemUpgrades();
        // Subsystem rows per level and type; SubSystemData below says which type sits at each of
        // the four locations.
        ship.subSystemUpgrades = SubSystemUpgrades();
        ship.subSystemData = SubSystems();
        ship.lootboxBonusValues = LootboxBonuses();
        ship.lootboxObjectiveValues = LootboxObjectives();
        // Four LevelData rows: two story sectors, then endless and challenge, which reuse level
        // one's scene.
        ship.levelData = Levels();

        // Twelve loadout slots; hardPoints, subSystemData and systemUpgrades must already be set
        // above, because each empty pack is sized from them.
        ship.loadoutData = new LoadoutPack[12];
        // Each slot gets its own pack instance, so editing one saved loadout does not touch the
        // others.
        for (int i = 0; i < ship.loadoutData.Length; i++)
            ship.loadoutData[i] = EmptyLoadout(ship.hardPoints, ship.subSystemData, ship.systemUpgrades);
        // FillArsenalLoadouts runs only after all twelve blank packs exist.
        FillArsenalLoadouts(ship);
    }

    /// <summary>
    /// Builds one HardpointData per entry of HardpointTags, in that order, with location taken from
    /// the index, so HardpointLocation values 0 to 8 line up with the array.
    /// </summary>
    public static HardpointData[] HardPoints()
    {
        HardpointData[] points = new HardpointData[HardpointTags.Length];
        for (int i = 0; i < points.Length; i++)
        {
            // Only indices 0 to 2 start unlocked, and the price grows by 10,000 per index: index 3
            // ("Hardpoint 4") costs 30,000, shown as "30,000 RU" under a culture that groups with
            // commas.
            points[i] = new HardpointData
            {
                hardpointtag = HardpointTags[i],
                location = (HardpointLocation)i,
                friendlyName = "Hardpoint " + (i + 1),
                unlocked = i < 3,
                unlockedprice = 10000 * i,
                unlockpricetext = (10000 * i).ToString("N0") + " RU",
                currentWeaponType = WeaponType.Nothing,
                DronePoint = HardpointTags[i] == DroneHardpointTag || HardpointTags[i] == SecondDroneHardpointTag,
                firegroup = false
            };
        }
        // The three open hardpoints get the starting weapons: pulse laser, mining laser and
        // tractor beam, each of which has a row in WeaponUpgrades.
        points[0].currentWeaponType = WeaponType.Laser1;
        points[1].currentWeaponType = WeaponType.MiningLaser1;
        points[2].currentWeaponType = WeaponType.TractorBeam1;
        // the drone points are open from the start
        points[points.Length - 1].unlocked = true;
        // With nine tags, the last two indices are 8 ("hpu12") and 7 ("hpu11"); they are opened
        // and renamed here, overriding the loop, though their unlockedprice stays 80,000 and
        // 70,000.
        points[points.Length - 1].friendlyName = "Drone bay";
        points[points.Length - 2].unlocked = true;
        points[points.Length - 2].friendlyName = "Drone bay 2";
        return points;
    }

    /// <summary>
    /// The seven base weapon rows pass through WithArsenal, and its result is what the ship gets.
    /// </summary>
    public static WeaponUpgradeHolder[] WeaponUpgrades()
    {
        // Each row names the weapon it upgrades into; Pulse Laser Mk II and both drones name
        // WeaponType.Nothing, so Weapon marks them as not upgradable.
        return WithArsenal(new[]
        {
            Weapon(WeaponType.Laser1, "Pulse Laser", 1, WeaponType.Laser2, 5000, 2500, false, 0.5f, 0.3f, 0.2f),
            Nanocores(Weapon(WeaponType.Laser2, "Pulse Laser Mk II", 2, WeaponType.Nothing, 20000, 10000, false, 0.6f, 0.45f, 0.25f), 1),
            Weapon(WeaponType.Missile1, "Missile Launcher", 1, WeaponType.Missile2, 12000, 6000, false, 0.2f, 0.6f, 0.3f),
            Weapon(WeaponType.MiningLaser1, "Mining Laser", 1, WeaponType.MiningLaser2, 3000, 1500, false, 1f, 0.2f, 0.2f),
            Weapon(WeaponType.TractorBeam1, "Tractor Beam", 1, WeaponType.TractorBeam2, 4000, 2000, false, 1f, 0f, 0.1f),
            Weapon(WeaponType.MiningDrone1, "Mining Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.5f, 0.2f, 0.3f),
            Weapon(WeaponType.CollectorDrone1, "Collector Drone", 1, WeaponType.Nothing, 15000, 7500, true, 0.5f, 0f, 0.3f),
        });
    }

    /// <summary>
    /// One weapon row. The price serves as both cost and unlockCost, and both prices also get
    /// display strings, e.g. 12000 gives "12,000 RU" with comma grouping.
    /// </summary>
    static WeaponUpgradeHolder Weapon(WeaponType type, string name, int level, WeaponType upgradesTo, int cost, int sell, bool drone,
        float rof, float damage, float power)
    {
        return new WeaponUpgradeHolder
        {
            weapType = type,
            friendlyName = name,
            descriptionText = name + ".",
            weaponLevel = level,
            weaponUpgradesTo = upgradesTo,
            upgradeCanBeUnlocked = upgradesTo != WeaponType.Nothing,
            DroneWeapon = drone,
            cost = cost,
            unlockCost = cost,
            guiCostString = cost.ToString("N0") + " RU",
            sellCost = sell,
            sellCostString = sell.ToString("N0") + " RU",
            specialStatName = string.Empty,
            ROF = rof,
            Damage = damage,
            PowerUsage = power,
            SpecialStat = 0f
        };
    }

    /// <summary>
    /// The ten system upgrade rows pass through WithSubsystemResearch before reaching the ship.
    /// </summary>
    public static UpgradeHolder[] SystemUpgrades()
    {
        // Only Hull level 2 has a prerequisite, Hull level 1; the last three rows are flagged as
        // subsystem upgrades.
        return WithSubsystemResearch(new[]
        {
            Upgrade(SystemUpgradeType.Hull, 1, 5000, false, "Experimental alloy: more hull."),
            Upgrade(SystemUpgradeType.Hull, 2, 20000, false, "Experimental alloy II.", new UpgradeItem { upgradeItem = SystemUpgradeType.Hull, level = 1 }),
            Upgrade(SystemUpgradeType.Shield, 1, 5000, false, "Matter repulsor: more shield."),
            Upgrade(SystemUpgradeType.Cargo, 1, 5000, false, "Storage expansion: more cargo."),
            Upgrade(SystemUpgradeType.Power, 1, 5000, false, "Bigger fuel tank."),
            Upgrade(SystemUpgradeType.Boost, 1, 8000, false, "More boost charges."),
            Upgrade(SystemUpgradeType.Turret, 2, 15000, false, "Unlocks level 2 weapons."),
            Upgrade(SystemUpgradeType.Repair, 1, 10000, true, "Repair subsystem."),
            Upgrade(SystemUpgradeType.DeathPulse, 1, 10000, true, "Death pulse subsystem."),
            Upgrade(SystemUpgradeType.Cloak, 1, 10000, true, "Cloak subsystem."),
        });
    }

    /// <summary>
    /// The tag is the lower-cased type name plus the level, so (Hull, 2) gives "hull2". With no
    /// prerequisites passed, params yields an empty array, never null.
    /// </summary>
    static UpgradeHolder Upgrade(SystemUpgradeType type, int level, int cost, bool subsystem, string description, params UpgradeItem[] prerequisites)
    {
        return new UpgradeHolder
        {
            upgradeTag = type.ToString().ToLowerInvariant() + level,
            upgradeType = type,
            level = level,
            unlockCost = cost,
            isSubsystemUpgrade = subsystem,
            description = description,
            unlocks = string.Empty,
            prerequisites = prerequisites,
            sliderOneValid = false,
            sliderOneName = string.Empty
        };
    }

    /// <summary>
    /// Two levels of each of the three subsystems, passed through WithSubsystemRows.
    /// </summary>
    public static SubSystemUpgradeHolder[] SubSystemUpgrades()
    {
        return WithSubsystemRows(new[]
        {
            SubSystemUpgrade(SubSystemType.Repair, 1, 10000, "Repair"),
            SubSystemUpgrade(SubSystemType.Repair, 2, 30000, "Repair"),
            SubSystemUpgrade(SubSystemType.DeathPulse, 1, 10000, "Death Pulse"),
            SubSystemUpgrade(SubSystemType.DeathPulse, 2, 30000, "Death Pulse"),
            SubSystemUpgrade(SubSystemType.Cloak, 1, 10000, "Cloak"),
            SubSystemUpgrade(SubSystemType.Cloak, 2, 30000, "Cloak"),
        });
    }

    /// <summary>
    /// Level 1 keeps the bare name and higher levels add " Mk n": (Cloak, 2) gives "Cloak Mk 2".
    /// The power slider is 0.3 per level (0.3, 0.6), and the upgrade text names level + 1.
    /// </summary>
    static SubSystemUpgradeHolder SubSystemUpgrade(SubSystemType type, int level, int cost, string name)
    {
        return new SubSystemUpgradeHolder
        {
            subSystem = type,
            level = level,
            cost = cost,
            friendlyName = name + (level > 1 ? " Mk " + level : string.Empty),
            descriptionText = name + " subsystem.",
            upgradeText = "Upgrade to level " + (level + 1) + ".",
            sliderOneValid = true,
            sliderOneText = "Power",
            sliderOneValue = 0.3f * level,
            sliderTwoText = string.Empty,
            sliderThreeText = string.Empty,
            sliderFourText = string.Empty
        };
    }

    /// <summary>
    /// Four subsystem locations, with only the first fitted (Repair); EmptyLoadout and the
    /// challenge missions size their subsystem arrays from this length.
    /// </summary>
    public static SubSystemData[] SubSystems()
    {
        return new[]
        {
            new SubSystemData { subSystemLocation = SubSystemLocation.Location1, subSystemType = SubSystemType.Repair },
            new SubSystemData { subSystemLocation = SubSystemLocation.Location2, subSystemType = SubSystemType.Nothing },
            new SubSystemData { subSystemLocation = SubSystemLocation.Location3, subSystemType = SubSystemType.Nothing },
            new SubSystemData { subSystemLocation = SubSystemLocation.Location4, subSystemType = SubSystemType.Nothing },
        };
    }

    /// <summary>
    /// Seven bonus types over four categories, all built by Bonus with identical ranges.
    /// </summary>
    public static LootboxBonus[] LootboxBonuses()
    {
        return new[]
        {
            Bonus(LootboxBonusType.HullHealth, "Hull health", LootboxBonusTypeCategory.Health),
            Bonus(LootboxBonusType.ShieldHealth, "Shield health", LootboxBonusTypeCategory.Health),
            Bonus(LootboxBonusType.ShipForwardSpeed, "Ship speed", LootboxBonusTypeCategory.Movement),
            Bonus(LootboxBonusType.BoostRegeneration, "Boost regeneration", LootboxBonusTypeCategory.Movement),
            Bonus(LootboxBonusType.CargoholdSize, "Cargo hold size", LootboxBonusTypeCategory.Resources),
            Bonus(LootboxBonusType.MinedResourceValue, "Mined resource value", LootboxBonusTypeCategory.Resources),
            Bonus(LootboxBonusType.PulseLaserDamageIncrease, "Pulse laser damage", LootboxBonusTypeCategory.Weapon),
        };
    }

    /// <summary>
    /// Every bonus shares the same numbers: trash rolls span 0.005 to 0.02, elite rolls 0.02 to
    /// 0.05 (the two meet at 0.02), and the cap is 0.25.
    /// </summary>
    static LootboxBonus Bonus(LootboxBonusType type, string name, LootboxBonusTypeCategory category)
    {
        return new LootboxBonus
        {
            bonusType = type,
            name = name,
            description = "+" + name,
            typeCategory = category,
            trashRangeMin = 0.005f,
            trashRangeMax = 0.02f,
            eliteRangeMin = 0.02f,
            eliteRangeMax = 0.05f,
            rollScore = 1,
            eliteRollScore = 1,
            maximumValue = 0.25f
        };
    }

    /// <summary>
    /// Each objective lists three thresholds in rising order, e.g. kills at 10, 50 and 200.
    /// </summary>
    public static LootboxObjective[] LootboxObjectives()
    {
        return new[]
        {
            new LootboxObjective { name = "Resources mined", category = LootboxCategory.ResourcesMined, levelUpValue = 100, levelUpBonusValue = 50, objectiveValues = new[] { 10000, 50000, 200000 } },
            new LootboxObjective { name = "Enemies destroyed", category = LootboxCategory.EnemyKills, levelUpValue = 100, levelUpBonusValue = 50, objectiveValues = new[] { 10, 50, 200 } },
            new LootboxObjective { name = "Asteroids exploded", category = LootboxCategory.AsteroidsExploded, levelUpValue = 50, levelUpBonusValue = 25, objectiveValues = new[] { 20, 100, 500 } },
            new LootboxObjective { name = "Sectors completed", category = LootboxCategory.LevelsComplete, levelUpValue = 200, levelUpBonusValue = 100, objectiveValues = new[] { 1, 3, 5 } },
        };
    }

    /// <summary>
    /// Row order: level one, level two, endless, challenge. The first two are story sectors, and
    /// only level two is a boss level.
    /// </summary>
    public static LevelData[] Levels()
    {
        return new[]
        {
            new LevelData
            {
                // Level one is unlocked and purchased with unlockCost 0, which is what lets a new
                // game start on it.
                levelName = "Sector 1: Ceres Belt", leveltag = LevelOneTag, levelResource = LevelOneScene,
                unlocked = true, purchased = true, unlockCost = 0, threatLevel = 1f,
                maximumResources = 50000, lootboxesAvailable = 1, difficulty = 0.2f, resources = 0.5f,
                zoneName = "Ceres Belt", zoneText = "A quiet asteroid belt at the edge of the system.",
                missionText = "Mine the belt and see off the pirate scouts and assassins.", levelType = LevelData.LevelType.normal,
                warningMessage = string.Empty, lockedOtherLevel = string.Empty
            },
            new LevelData
            {
                levelName = "Sector 2: Vesta Drift", leveltag = LevelTwoTag, levelResource = LevelTwoScene,
                unlocked = false, purchased = false, unlockCost = 25000, threatLevel = 2f,
                maximumResources = 100000, lootboxesAvailable = 1, difficulty = 0.4f, resources = 0.6f,
                zoneName = "Vesta Drift", zoneText = "Pirate territory.",
                missionText = "Destroy the drift's guardians, Yama and Anubis.", levelType = LevelData.LevelType.boss,
                warningMessage = "Pirates ahead.", lockedOtherLevel = string.Empty
            },
            new LevelData
            {
                levelName = "Endless", leveltag = EndlessTag, levelResource = LevelOneScene,
                unlocked = true, purchased = true, storyModeLevel = false,
                zoneName = "Endless", zoneText = string.Empty, missionText = string.Empty, warningMessage = string.Empty, lockedOtherLevel = string.Empty
            },
            new LevelData
            {
                // the story level's scene as the challenge level; the "challenge" scene is loaded over it (ChallengeScene)
                levelName = "Challenge", leveltag = ChallengeTag, levelResource = LevelOneScene,
                unlocked = true, purchased = true, storyModeLevel = false,
                zoneName = "Challenge", zoneText = string.Empty, missionText = string.Empty, warningMessage = string.Empty, lockedOtherLevel = string.Empty
            },
        };
    }

    /// <summary>An empty loadout, as LoadoutPack.Init makes it (one entry per hardpoint, subsystem location and system upgrade),
    /// with the hardpoints' and subsystems' locations filled in.</summary>
    public static LoadoutPack EmptyLoadout(HardpointData[] hardPoints, SubSystemData[] subSystems, UpgradeHolder[] upgrades)
    {
        // The name starts empty; Mission later names its copy, e.g. "Survival Easy".
        LoadoutPack pack = new LoadoutPack { name = string.Empty };
        // Entry i copies the location of hardPoints[i], so loadout slot indices match the ship's
        // hardpoint indices; that is what lets Mission use indices 0 and 1.
        pack.hardpoints = new LoadoutHardpointData[hardPoints.Length];
        for (int i = 0; i < hardPoints.Length; i++)
            pack.hardpoints[i] = new LoadoutHardpointData { location = hardPoints[i].location, weapon = WeaponType.Nothing };
        // The same index match holds for subsystems: slot 0 is Location1.
        pack.subsystems = new LoadoutSubsystemData[subSystems.Length];
        for (int i = 0; i < subSystems.Length; i++)
            pack.subsystems[i] = new LoadoutSubsystemData { location = subSystems[i].subSystemLocation, subsystemtype = SubSystemType.Nothing };
        // as Init leaves them: no upgrade levels (SystemUpgradeType.Nothing), so applying the pack changes none
        pack.systemupgrades = new LoadoutSystemLevelData[upgrades.Length];
        // The caller owns the returned pack and may overwrite its arrays, as Mission does with
        // systemupgrades.
        return pack;
    }

    // ---- StoryController ----

    public static void FillStory(StoryController story)
    {
        // Every flag starts unset; the intro, enemiesArrive and levelComplete chapters set
        // introTold, enemiesArrived and levelComplete through their setFlagOnFrame entries.
        StoryFlag[] flags = new StoryFlag[LevelOneFlags.Length];
        for (int i = 0; i < flags.Length; i++) flags[i] = new StoryFlag { tag = LevelOneFlags[i], set = false };
        // The chapters are left empty here; their content is the XML that RegisterResources puts
        // under "Story/levelOne" and "Story/levelTwo".
        story.levelStory = new[]
        {
            new LevelStory { levelTag = LevelOneTag, chapters = new StoryChapter[0], flags = flags },
            LevelTwoStory(),
        };
    }

    /// <summary>Level one's story as the project keeps it: Resources/Story/levelOne.xml (a Renvedex.LevelTextData).</summary>
    public const string LevelOneStoryXml =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<LevelTextData>
  <tag>levelOne</tag>
  <chapters>
    <StoryChapterData>
      <tag>intro</tag>
      <allowCombat>false</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelInterested</leftSpeaker>
          <rightSpeaker>theAI</rightSpeaker>
          <rightIsSpeaking>true</rightIsSpeaking>
          <textBoxText>We have dropped out of warp at the edge of the Ceres belt.</textBoxText>
        </StoryFrameData>
        <StoryFrameData>
          <leftSpeaker>AxelInterested</leftSpeaker>
          <leftIsSpeaking>true</leftIsSpeaking>
          <rightSpeaker>theAI</rightSpeaker>
          <textBoxText>Then let's mine some RU. The mining laser is fitted.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>introTold</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
    <StoryChapterData>
      <tag>enemiesArrive</tag>
      <allowCombat>true</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelSurprised</leftSpeaker>
          <rightSpeaker>theAI</rightSpeaker>
          <rightIsSpeaking>true</rightIsSpeaking>
          <rightEffect>Warning</rightEffect>
          <textBoxText>Pirate scouts inbound. Weapons free.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>enemiesArrived</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
    <StoryChapterData>
      <tag>levelComplete</tag>
      <allowCombat>true</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelSerious</leftSpeaker>
          <leftIsSpeaking>true</leftIsSpeaking>
          <rightSpeaker>theAI</rightSpeaker>
          <textBoxText>That's enough for now. Back to the mothership.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>levelComplete</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
  </chapters>
</LevelTextData>
";

    // ---- EndlessController ----

    public static void FillEndless(EndlessController endless)
    {
        // The first multiplier is the default. In these labels "\\n" is a backslash followed by n,
        // not a newline character.
        endless.multiplierList = new[]
        {
            new EndlessMultiplier { buttonLabel = "Standard", defaultMulti = true, buttonColour = ColourTag.Default, description = "Standard" },
            new EndlessMultiplier { buttonLabel = "Double\\nreward", buttonColour = ColourTag.Green, description = "Double reward, half the time", rewardMulti = 2f, timeMulti = 0.5f },
            new EndlessMultiplier { buttonLabel = "Hard\\nrocks", buttonColour = ColourTag.Red, description = "Tougher enemies, more asteroids", asteroidsMulti = 1.5f, difficultyMulti = 1.5f, rewardMulti = 1.5f },
        };
        // A blank active multiplier with empty strings rather than null labels.
        endless.activeMulti = new EndlessMultiplier { buttonLabel = string.Empty, description = string.Empty };
        // easy endless opens with the second sector
        endless.easySectorRequirement = LevelTwoTag;
        // Light attack ships carry a requiredDangerRating of 40, while scout ships need 0.
        endless.waveItemList = new[]
        {
            new EndlessWaveItem { title = "Scout ships", itemType = EndlessWaveItemType.BaseEnemy, enemyType = EnemyTypes.ScoutShip, prefabName = string.Empty, baseDangerRating = 5f, basePerformanceRating = 8f, requiredDangerRating = 0f },
            new EndlessWaveItem { title = "Light attack ships", itemType = EndlessWaveItemType.BaseEnemy, enemyType = EnemyTypes.LightAttack, prefabName = string.Empty, baseDangerRating = 10f, basePerformanceRating = 8f, requiredDangerRating = 40f },
        };
        // The badge ranges meet at 50 and 80 with no gap, from GOLD for the lowest values to
        // BRONZE for the highest; e.g. 65 falls in SILVER's range.
        endless.waveBadgeList = new[]
        {
            new EndlessWaveBadge { title = "GOLD", lowValue = -1f, highValue = 50f },
            new EndlessWaveBadge { title = "SILVER", lowValue = 50f, highValue = 80f },
            new EndlessWaveBadge { title = "BRONZE", lowValue = 80f, highValue = 100000f },
        };
        // FillEndlessWaves runs only after the multiplier, item and badge lists above are in
        // place.
        FillEndlessWaves(endless);
    }

    // ---- ChallengeController ----

    public const string ChallengeOneTag = "survivalOne";

    /// <summary>
    /// The three arrays should be the ship's own, because each mission's loadout is sized and
    /// indexed from them.
    /// </summary>
    public static void FillChallenges(ChallengeController challenges, HardpointData[] hardPoints, SubSystemData[] subSystems, UpgradeHolder[] upgrades)
    {
        // Three stat templates; the survival challenge below shows only kills and time.
        challenges.stats = new[]
        {
            // ChallengeModeGUI fills {[VAL]} (and {[VAL2]}: the time's seconds) with the mission's stat
            new ChallengeController.ChallengeStat { tag = ChallengeController.ChallengeStatType.EnemyKills, label = "Kills", valueTemplate = "{[VAL]}" },
            new ChallengeController.ChallengeStat { tag = ChallengeController.ChallengeStatType.TimeTaken, label = "Time", valueTemplate = "{[VAL]}m {[VAL2]}s" },
            new ChallengeController.ChallengeStat { tag = ChallengeController.ChallengeStatType.DamageDealt, label = "Damage", valueTemplate = "{[VAL]}" },
        };
        // One icon entry, for Survive, with no sprite set.
        challenges.icons = new[] { new ChallengeController.TypeIcons { type = ChallengeController.ChallengeType.Survive, icon = null } };

        // Rewards rise with the mode: 10,000, 25,000 and 50,000 RU, plus 1, 2 and 3 nanocores.
        // Easy unlocks with level one, Normal and Insane with level two.
        ChallengeController.ChallengeMissionHolder[] missions =
        {
            Mission("Easy", ChallengeController.ChallengeMode.Easy, LevelOneTag, 10000, 1, hardPoints, subSystems, upgrades),
            Mission("Normal", ChallengeController.ChallengeMode.Normal, LevelTwoTag, 25000, 2, hardPoints, subSystems, upgrades),
            Mission("Insane", ChallengeController.ChallengeMode.Insane, LevelTwoTag, 50000, 3, hardPoints, subSystems, upgrades),
        };
        // A single challenge holds all three missions.
        challenges.challenges = new[]
        {
            new ChallengeController.ChallengeHolder
            {
                // The challenge itself unlocks with level one, and the same backslash-n pair
                // appears in its description.
                tag = ChallengeOneTag, name = "Survival", description = "Survive the waves for as long as you can.\\nThe loadout is fixed.",
                unlockLevelTag = LevelOneTag, challengeType = ChallengeController.ChallengeType.Survive, priority = 1,
                stats = new[] { ChallengeController.ChallengeStatType.EnemyKills, ChallengeController.ChallengeStatType.TimeTaken },
                missions = missions
            },
        };
        // FillOtherChallenges runs after the survival challenge is set.
        FillOtherChallenges(challenges, hardPoints, subSystems, upgrades);
    }

    /// <summary>
    /// Builds a fixed loadout: pulse laser and missile launcher on the first two hardpoints and
    /// Repair in the first subsystem slot, so at least two hardpoints and one subsystem location
    /// are needed or the indexing throws.
    /// </summary>
    static ChallengeController.ChallengeMissionHolder Mission(string tag, ChallengeController.ChallengeMode mode, string unlockLevel, int ru, int nanocores,
        HardpointData[] hardPoints, SubSystemData[] subSystems, UpgradeHolder[] upgrades)
    {
        // Starts from an empty pack so that every other hardpoint and subsystem slot holds
        // Nothing.
        LoadoutPack loadout = EmptyLoadout(hardPoints, subSystems, upgrades);
        loadout.name = "Survival " + tag;
        loadout.hardpoints[0].weapon = WeaponType.Laser1;
        loadout.hardpoints[1].weapon = WeaponType.Missile1;
        loadout.subsystems[0].subsystemtype = SubSystemType.Repair;
        // the levels the challenge sets (ChallengeController applies them with the loadout)
        loadout.systemupgrades = new[]
        {
            new LoadoutSystemLevelData { systemupgradetype = SystemUpgradeType.Turret, level = 1 },
            new LoadoutSystemLevelData { systemupgradetype = SystemUpgradeType.Repair, level = 1 },
        };
        // The reward is one-off (recurringReward false), with no lootboxes and no reward items.
        return new ChallengeController.ChallengeMissionHolder
        {
            tag = tag, name = "Survival (" + tag + ")", mode = mode, unlockLevelTag = unlockLevel,
            description = "Survive the waves.", rules = "Destroy every wave before the timer runs out.",
            loadout = loadout, hasReward = true, recurringReward = false, RUReward = ru, NanoReward = nanocores, LootboxReward = 0,
            rewardItems = new ChallengeController.RewardItem[0], hints = new[] { "Keep moving." }
        };
    }

    // ---- the other controllers ----

    public static void FillBuildings(BuildingController buildings)
    {
        // One building, tied to level one's tag.
        buildings.buildings = new[]
        {
            new BuildingController.BuildingItem { buildingTag = "LevelOneFarm", levelTag = LevelOneTag, baseRUAmount = 500000, baseTimeAmount = 82800 },
        };
    }

    public static void FillCosmetics(CosmeticController cosmetics)
    {
        // skin_default is free; skin_gold can only be bought in the store and matches the
        // "skin_gold" product in FillProducts; the rest cost RU.
        cosmetics.cosmetics = new[]
        {
            Cosmetic("skin_default", CosmeticType.Skin, "Standard hull", false, false, 0),
            Cosmetic("skin_crimson", CosmeticType.Skin, "Crimson hull", false, true, 50000),
            Cosmetic("skin_gold", CosmeticType.Skin, "Gold hull", true, false, 0),
            Cosmetic("antenna_dish", CosmeticType.Antenna, "Dish antenna", false, true, 20000),
            Cosmetic("topper_fin", CosmeticType.Topper, "Tail fin", false, true, 20000),
            Cosmetic(TrailCosmeticTag, CosmeticType.RocketTrail, "Ion trail", false, true, 20000),
        };
    }

    /// <summary>
    /// Half the cost is reclaimed, by integer division on a long: 50,000 gives 25,000 and 0 gives
    /// 0.
    /// </summary>
    static CosmeticItem Cosmetic(string tag, CosmeticType type, string name, bool store, bool ru, long cost)
    {
        return new CosmeticItem
        {
            tag = tag, typeOfCosmetic = type, displayName = name, description = name + ".",
            CanBePurchased = store, CanBePurchasedUsingRU = ru, cost = cost, reclaimValue = cost / 2
        };
    }

    public static void FillProducts(PurchaseHandler store)
    {
        // Prices are display strings, not numbers. The licence and the gold hull are
        // non-consumable, and the two multi-item nanocore and lootbox packs carry a quantity of 5.
        store.products = new[]
        {
            Product("onenanocore", "1 Nanocore", "$0.99", "A nanocore: respawn where you fell.", 1, true),
            Product("fivenanocores", "5 Nanocores", "$3.99", "Five nanocores.", 5, true),
            Product("starlost.ru.pack1", "1,000,000 RU", "$0.99", "One million RU.", 1, true),
            Product("starlost.ru.pack3", "5,000,000 RU", "$3.99", "Five million RU.", 1, true),
            Product("starlost.ru.pack2", "10,000,000 RU", "$6.99", "Ten million RU.", 1, true),
            Product("starlost.ru.pack4", "20,000,000 RU", "$11.99", "Twenty million RU.", 1, true),
            Product("starlost.ru.pack5", "50,000,000 RU", "$24.99", "Fifty million RU.", 1, true),
            Product("onelootbox.noads.usa", "1 Lootbox", "$0.99", "One premium lootbox.", 1, true),
            Product("fivelootbox.noads.usa", "5 Lootboxes", "$3.99", "Five premium lootboxes.", 5, true),
            Product("starlostlicense", "Starlost Licence", "$4.99", "No banner ads, farm boost.", 1, false),
            Product("skin_gold", "Gold hull", "$1.99", "A gold hull for your ship.", 1, false),
        };
    }

    static PurchaseData Product(string id, string title, string price, string description, int quantity, bool consumable)
    {
        return new PurchaseData { ID = id, Title = title, Price = price, Description = description, Quantity = quantity, isConsumable = consumable };
    }

    /// <summary>
    /// Six colour sets, one per ColourTag, including the Default, Green and Red that the endless
    /// buttons use.
    /// </summary>
    public static void FillColours(ColourController colours)
    {
        colours.colourSets = new[]
        {
            Colours(ColourTag.Default, new Color(0.2f, 0.6f, 0.9f)),
            Colours(ColourTag.Green, new Color(0.2f, 0.8f, 0.3f)),
            Colours(ColourTag.Red, new Color(0.9f, 0.25f, 0.2f)),
            Colours(ColourTag.Blue, new Color(0.2f, 0.3f, 0.9f)),
            Colours(ColourTag.Yellow, new Color(0.95f, 0.85f, 0.2f)),
            Colours(ColourTag.Purple, new Color(0.6f, 0.3f, 0.8f)),
        };
    }

    /// <summary>
    /// Multiplying a Color by 0.7 scales all four channels, alpha included: Default (0.2, 0.6, 0.9,
    /// 1) pressed becomes (0.14, 0.42, 0.63, 0.7).
    /// </summary>
    static ColourController.ColourSet Colours(ColourTag tag, Color up)
    {
        return new ColourController.ColourSet
        {
            tag = tag, buttonUp = up, buttonDown = up * 0.7f, buttonDisabled = Color.gray,
            buttonTextUp = Color.white, buttonTextDown = new Color(0.85f, 0.85f, 0.85f), buttonTextDisabled = new Color(0.6f, 0.6f, 0.6f)
        };
    }

    public static void FillAudio(AudioController audio)
    {
        // Each music list gets placeholder clips from Clip.
        audio.ambientClips = new[] { Clip("ambient1"), Clip("ambient2") };
        audio.combatClips = new[] { Clip("combat1") };
        audio.bossClips = new[] { Clip("boss1") };
        // the music plays on until it is switched
        audio.ambientSource.loop = true;
        audio.actionSource.loop = true;
        audio.bossSource.loop = true;
        // One GuiSound per GuiSoundTags entry, whose clip carries the same name as its tag, so
        // PlayGuiItem has an entry for every tag it is asked for.
        audio.guiSounds = new AudioController.GuiSound[GuiSoundTags.Length];
        for (int i = 0; i < GuiSoundTags.Length; i++)
            audio.guiSounds[i] = new AudioController.GuiSound { tag = GuiSoundTags[i], clip = Clip(GuiSoundTags[i]) };
    }

    /// <summary>A blank clip of a second (the art is not here).</summary>
    public static AudioClip Clip(string name)
    {
        // 44,100 samples at 44,100 Hz on one channel, not streamed, make one second of mono audio.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    // ---- assets in Resources ----

    /// <summary>The project's assets the scripts load from Resources: the levels' stories, the cosmetics' models.</summary>
    public static void RegisterResources()
    {
        // The story paths are "Story/" plus the level tag, the same tags the XML's root <tag>
        // elements hold.
        Resources.Register("Story/" + LevelOneTag, new TextAsset(LevelOneStoryXml));
        Resources.Register("Story/" + LevelTwoTag, new TextAsset(LevelTwoStoryXml));
        // The cosmetic model paths end in the tags used in FillCosmetics (antenna_dish,
        // topper_fin).
        Resources.Register("Cosmetic/AntennaHeads/antenna_dish", EngineHost.CreatePrefab("antenna_dish"));
        Resources.Register("Cosmetic/Topper/topper_fin", EngineHost.CreatePrefab("topper_fin"));
        // RegisterCosmeticArt runs last, after the stories and the two models are registered.
        RegisterCosmeticArt();
    }
}
