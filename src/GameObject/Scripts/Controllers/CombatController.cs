using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

// This combat controller controlls a lot of the combat on the level.  Damage, docking, abilities, checking canFire and canTrack

public class CombatController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to run Awake. A later instance leaves it pointing at that first
	/// controller, so scripts using this field always reach the first one.
	/// </summary>
	public static CombatController combatcontroller;

    /// <summary>
    /// When true, Start skips the level setup, Update returns right after syncing the audio volume,
    /// and RegisterEnemyDeath records nothing, so this instance can sit in a menu scene.
    /// </summary>
    public bool isMainMenuController;

    /// <summary>
    /// Fraction of maximum health plus maximum shield removed per second once the grace time in
    /// OutOfBoundsDamageTime has passed. CheckBounds works out the per-frame amount.
    /// </summary>
    public float OutOfBoundsTotalhealthPercentagePerSecond;
    /// <summary>
    /// Seconds the ship may stay out of bounds before damage starts. DamageTimer counts up toward
    /// it and resets to zero as soon as outofBounds is false.
    /// </summary>
    public float OutOfBoundsDamageTime;
    /// <summary>
    /// Docking requests for the current frame. CalcResourceDock and CalcFuelDock act on them and
    /// then reset them to false, so they must be set again before each Update for docking to
    /// continue.
    /// </summary>
    public bool resourceDocked;
    public bool fuelDocked;
    /// <summary>
    /// Copy of fuelDocked taken inside CalcFuelDock. Unlike fuelDocked, it is not cleared at the
    /// end of that method, so other code can still read it for the rest of the frame.
    /// </summary>
    public bool isOnFuelDock;
    public bool disallowRepair;  // normal : false
    public bool disallowCargoDrop;// normal : false

    /// <summary>
    /// Docking rates, as fractions of capacity per second. resourcePercentagePerSecond drives cargo
    /// unloading and the transfer speed, fuelPercentPerSecond drives refuelling, and
    /// healthPercentPerSecond drives repair on a fuel dock. Example: 0.1 on a 200-unit tank refuels
    /// 20 per second.
    /// </summary>
    public float resourcePercentagePerSecond;
    public float fuelPercentPerSecond;
    public float healthPercentPerSecond;

    // For quick access later
    public DeathPulse deathPulseWeapon;
    /// <summary>
    /// Weapon components used by the Activate methods. Any left unassigned is looked up with
    /// FindObjectOfType the first time its ability is activated.
    /// </summary>
    public DeployableTurretWeapon deployableTurretWeapon;
    public ShotgunWeapon shotgunWeapon;
    public ForwardBeamWeapon forwardBeamWeapon;
    public Cloak cloakWeapon;
    public Teleport teleportWeapon;
    public MineWeapon mineWeapon;
    public QuantumMineWeapon quantumMineWeapon;
    public MothershipStrikeWeapon mothershipStrikeWeapon;
    public PointDefenseWeapon pointDefenseWeapon;
    public BlackholeLauncher blackHoleGeneratorWeapon;
    public PhaseBoost phasebooster;
    public Turbo turboWeapon;
    public Overclock overclockWeapon;
    public TemporalFieldWeapon temporalFieldWeapon;
    public TargetAcquisitionWeapon targetAcquisitionWeapon;
    public RocketBarrageWeapon rocketBarrageWeapon;
    public IONStormWeapon ionStormWeapon;

    /// <summary>
    /// Short-lived records of recent enemy deaths. RegisterEnemyDeath adds each one with a
    /// two-frame life, ManageEnemyDeathList trims them, and EnemyHealthExplodedNearby sums their
    /// health around a point.
    /// </summary>
    [HeaderAttribute("Enemy death bits for reclaimer etc")]
    public List<EnemyDeath> enemyDeaths = new List<EnemyDeath>();

    // and their death locations that are current (2 frames at current of checking)

    public int[] currentEnemiesKilled;

    // used whilst transferring resouces over
    int resourceCache = 0;

    // Player dead ?
    public bool playerDied = false;
    /// <summary>
    /// Resource units unloaded per second while docked. CalculateTransfer sets it and
    /// CalcResourceDock uses it.
    /// </summary>
    int transferAmountPerSecond;
    /// <summary>
    /// Read by CanEnemyFire, CanEnemyTrack and CanPlayerFire. It is written only through
    /// SetCloakedStatus, which keeps it false once the player has died.
    /// </summary>
    bool playerCloaked = false;

    /// <summary>
    /// Health restored by the fuel dock this frame. CalcFuelDock zeroes it first, but
    /// CheckDockAudio runs earlier in Update, so it sees the previous frame's value when deciding
    /// whether to stop the repair effects.
    /// </summary>
    float healthRecharge = 0f;

    // used to cause bounds damage after x amount of seconds
    float DamageTimer = 0.0f;

    /// <summary>
    /// Read every frame by CheckBounds. While it is true, the grace timer runs and damage follows
    /// once the timer passes the limit.
    /// </summary>
    public bool outofBounds = false;
    /// <summary>
    /// Damage after the low-health reduction, the level damage multiplier and the armor bonus, as
    /// computed in deductHealth.
    /// </summary>
    int cacheDamage = 0;

    private float levelDistance = 0;

    /// <summary>
    /// Seconds after a hit before shields start recharging again, less the ship's
    /// ShipShieldRechargeTimeReduction. deductHealth copies the difference into lastHitCounter.
    /// </summary>
    public float shieldHitRechargeCountdown = 3.0f;

    /// <summary>
    /// healthPercent is working space for deductHealth. lastHitCounter counts down in Update and
    /// blocks shield recharge while it is above zero.
    /// </summary>
    private float healthPercent;
    private float lastHitCounter = 0f;

    /// <summary>
    /// Level flow: LoopObjectives polls the objectives until every one reports complete. Update
    /// then triggers the ending events and, once all of them are resolved, activates the ending
    /// triggers.
    /// </summary>
    public Objective[] objectives;
    public EndEvent[] endingEvents;
    public EndTrigger[] endingTriggers;

    /// <summary>
    /// In boss mode the fuel dock stops repairing and cargo is not unloaded unless
    /// okRepairRefuelBossMode is set. Teleport is refused in boss mode regardless of that flag.
    /// </summary>
    public bool bossMode;
    public bool okRepairRefuelBossMode;
    [HideInInspector]
    public Transform bossTransform;
    [HideInInspector]
    public GameObject bossDeathScreen;
    [HideInInspector]
    public bool bossWarning;

    /// <summary>
    /// Only stored here and handed out through SetNanoCoreUsage and CanUseNanoCore. This class does
    /// not consult it itself.
    /// </summary>
    private bool allowNanoCoreUse = true; // default is true, can switch off to allow a tutorial to manage damage etc
    /// <summary>
    /// objectivesComplete latches true once LoopObjectives finds every objective done. levelFinish
    /// latches once the ending triggers have fired, so each sequence runs once.
    /// </summary>
    private bool objectivesComplete = false;
    private bool levelFinish = false;

    /// <summary>
    /// Seconds spent docked since the last forced garbage collection. Update compares it with
    /// GCCounter.
    /// </summary>
    private float gctime = 0.0f;

    /// <summary>
    /// Ability cooldown multiplier, where 1 means no change. Update restores it to 1 when
    /// cooldownBonusTimer runs out.
    /// </summary>
    [NonSerialized, HideInInspector]
    public float cooldownBonus = 1.0f;

    /// <summary>
    /// When true, deductHealth returns before applying any damage, shield-only damage included.
    /// </summary>
    private bool invulnerable = false;

    // percentge of MAV that enemies must fall below before being punished & how much more damage they can do and health they will have
    protected float playerHealthMAVTimerStart = 2.0f;
    /// <summary>
    /// With these defaults, enemies gain up to 10% extra damage and health, in steps of 1%, while
    /// the health moving average stays above 0.9.
    /// </summary>
    public float enemyStrengthMaxIncreaseFromMAV = 0.1f;
    public float enemyStrengthMAVCutoff = 0.9f;

    /// <summary>
    /// Ring buffer of health fractions, holding ten entries once Start runs. Each write goes to
    /// playerHealthHistoryIndex, which wraps to zero just before the write.
    /// </summary>
    protected float[] playerHealthHistory;
    protected int playerHealthHistoryIndex = 0;
    /// <summary>
    /// Mean of playerHealthHistory. It stays between 0 and 1 while health is within its maximum,
    /// and Update also uses it to scale the orb drop timers.
    /// </summary>
    public float playerHealthMAV;
    /// <summary>
    /// Counts down from playerHealthMAVTimerStart. Each time it reaches zero, a new health sample
    /// is recorded.
    /// </summary>
    protected float playerHealthMAVTimer;
    protected float enemyStrengthIncrease;

    /// <summary>
    /// Seconds accumulated toward each random orb drop. Update advances them only while in combat,
    /// and the Ready methods compare them with the level's drop times.
    /// </summary>
    [HeaderAttribute("Orb Timers")]
    public float healthOrbTimer;
    public float powerOrbTimer;
    public float boostOrbTimer;
    public float surgeOrbTimer;

    // shared cool down or charge timers
    [NonSerialized, HideInInspector]
    public float cooldownBonusTimer;
    /// <summary>
    /// Flag set by ActivatePhaseBoost and cleared by DeactivatePhaseBoost, for other code to read.
    /// </summary>
    [NonSerialized, HideInInspector]
    public bool phaseBoost = false;
    /// <summary>
    /// Buff timers counted down in Update. When one reaches zero, its effect stops and its paired
    /// amount returns to 1. A timer of exactly 0 is treated as inactive.
    /// </summary>
    [NonSerialized, HideInInspector]
    public float temporalFieldTimer = 0f;
    [NonSerialized, HideInInspector]
    public float temporalFieldTimeSlowAmount = 1f;
    [NonSerialized, HideInInspector]
    public float targetAcquisitionTimer = 0f;
    [NonSerialized, HideInInspector]
    public float targetAcquisitionAmount = 1f;

    // Recent usage detection
    float usageAbyss = -1;
    /// <summary>
    /// Recent-use windows in seconds, one per ability. Each starts at -1; activation adds a
    /// duration, DeductUsageTimers counts it down, and the matching JustUsed method reports true
    /// while it is above zero. Example: adding 5 to the initial -1 gives a 4-second window.
    /// </summary>
    float usageAlternator = -1;
    float usageBattery = -1;
    float usageCloak = -1;
    float usageEnergyPulse = -1;
    float usageDeployableLaser = -1;
    float usageDeployableRocket = -1;
    float usageDeployableRailgun = -1;
    float usageDeployableDLA = -1;
    float usageForwardBeam = -1;
    float usageMines = -1;
    float usageMothershipStrike = -1;
    float usageOverclock = -1;
    float usagePhaseBoost = -1;
    float usagePointDefense = -1;
    float usageQuantumMine = -1;
    float usageShotgun = -1;
    float usageRepair = -1;
    float usageSynthesizer = -1;
    float usageTeleport = -1;
    float usageTurboBoost = -1;
    float usageBoostOrb = -1;
    float usageTemporalField = -1;
    float usageTargetAcquisition = -1;
    float usageRocketBarrage = -1;
    float usageIONStorm = -1;

    /// <summary>
    /// Each check reads one usage window. DeductUsageTimers stops counting once a value drops below
    /// zero, so a window resting at about -0.01 becomes just under 5 seconds after the next +5.
    /// </summary>
    public bool JustUsedAbyssGenerator() { return usageAbyss > 0; }
    public bool JustUsedAlternator() { return usageAlternator > 0;  }
    public bool JustUsedBattery() { return usageBattery > 0;  }
    public bool JustUsedCloak() { return usageCloak > 0;  }
    public bool JustUsedEnergyPulse() { return usageEnergyPulse > 0; }
    public bool JustUsedDeployableLaser() { return usageDeployableLaser > 0;  }
    public bool JustUsedDeployableRocket() { return usageDeployableRocket > 0;  }
    public bool JustUsedDeployableRailgun() { return usageDeployableRailgun > 0;  }
    public bool JustUsedDeployableDLA() { return usageDeployableDLA > 0;  }
    public bool JustUsedForwardBeam() { return usageForwardBeam > 0;  }
    public bool JustUsedMines() { return usageMines > 0;  }
    public bool JustUsedMothershipStrike() { return usageMothershipStrike > 0;  }
    public bool JustUsedOverclock() { return usageOverclock > 0;  }
    public bool JustUsedPhaseBoost() { return usagePhaseBoost > 0;  }
    public bool JustUsedPointDefense() { return usagePointDefense > 0;  }
    public bool JustUsedQuantumMine() { return usageQuantumMine > 0;  }
    public bool JustUsedShotgun() { return usageShotgun > 0; }
    public bool JustUsedRepair() { return usageRepair > 0;  }
    public bool JustUsedSynthesizer() { return usageSynthesizer > 0;  }
    public bool JustUsedTeleport() { return usageTeleport > 0;  }
    public bool JustUsedTurboBoost() { return usageTurboBoost > 0;  }
    public bool JustUsedBoostOrb() { return usageBoostOrb > 0; }
    public bool JustUsedTemporalField() { return usageTemporalField > 0; }
    public bool JustUsedTargetAcquisition() { return usageTargetAcquisition > 0; }
    public bool JustUsedRocketBarrage() { return usageRocketBarrage > 0; }
    public bool JustUsedIONStorm() { return usageIONStorm > 0; }
    /// <summary>
    /// Frame time, captured once at the start of DeductUsageTimers and applied to every usage
    /// window.
    /// </summary>
    float deltaChange;

    /// <summary>
    /// Toggled by ActivateFireControl and DeactivateFireControl and reported by FireControlled.
    /// CheckForFireControlledTurrets does not read it.
    /// </summary>
    bool fireControlActive;

    /// <summary>
    /// Per-frame scratch values. dockCache is reset at the top of each Update and reused by both
    /// dock methods; rechargeCache holds the health or shield added by passive regeneration.
    /// </summary>
    float dockCache;
    float rechargeCache;

    /// <summary>
    /// Transforms that DistanceCheckForProjectileActivation measures against. Start seeds the list
    /// with the player ship, and adding a duplicate is refused.
    /// </summary>
    private List<Transform> colliderCheckTransforms = new List<Transform>();

	// Use this for initialization of core Singleton
	void Awake () 
	{
		// Only the first instance registers itself. Later instances still run their own Update but
		// cannot be reached through combatcontroller.
		if (combatcontroller == null) 
		{
			combatcontroller = this;		// If combat controller is not initialized, set singleton to this
		}

    }

    /// <summary>
    /// True when at least one hardpoint is in the fire group and holds a weapon type other than
    /// zero. Inside a challenge it returns false without looking at the hardpoints.
    /// </summary>
    public bool CheckForFireControlledTurrets()
    {
        if(ChallengeController.instance != null)
        {
            if(ChallengeController.instance.insideChallenge)
            {
                return false;
            }
        }

        // Stops at the first matching hardpoint; an empty hardpoints array yields false.
        for (int i = 0; i < ShipController.control.hardPoints.Length; i++)
        {

            if(ShipController.control.hardPoints[i].firegroup)
            {
                if(ShipController.control.hardPoints[i].currentWeaponType != 0)
                {
                    return true;
                }
            }
            
        }

        return false;
    }

    public bool FireControlled()
    {
        return fireControlActive;
    }

    public void ActivateFireControl()
    {
        fireControlActive = true;
    }

    public void DeactivateFireControl()
    {
        fireControlActive = false;
    }

    /// <summary>
    /// Drone modifiers start at 1. Each bonus applied multiplies them and each removal divides them
    /// again, so stacked bonuses combine as a product. Example: applying 1.2 then 1.5 gives 1.8,
    /// and removing the 1.2 leaves 1.5.
    /// </summary>
    public float droneRangeBonus = 1.0f;
    public float droneSeekBonus = 1.0f;

    /// <summary>
    /// Power orbs currently deployed. Update runs their range checks and firing every frame.
    /// </summary>
    [HeaderAttribute("Orb launcher bits")]
    public List<PlayerOrb> orbsLive = new List<PlayerOrb>();

    public void SetDroneBonusValues(float extraRangeBonus,float extraSeekBonus)
    {
        droneRangeBonus *= extraRangeBonus;
        droneSeekBonus *= extraSeekBonus;
    }

    public void RemoveDroneBonusValues(float extraRangeBonus, float extraSeekBonus)
    {
        droneRangeBonus /= extraRangeBonus;
        droneSeekBonus /= extraSeekBonus;
    }

    public float DroneRangeBonus()
    {
        return droneRangeBonus;
    }

    public float DroneSeekBonus()
    {
        return droneSeekBonus;
    }

    // Use this for initialization
    void Start ()
    {
        // Level-only setup. The health history below is built for menu instances too.
        if(!isMainMenuController)
        {
            levelDistance = Mathf.Pow(LevelController.levelcontroller.sceneWidth, 2);

            // Starts a self-renewing timer. changeStafeDirection flips the enemy strafe direction
            // and schedules itself again with a new random delay drawn from the same range.
            Invoke("changeStafeDirection", UnityEngine.Random.Range(LevelController.levelcontroller.enemyStafeChangeTimerMin, LevelController.levelcontroller.enemyStafeChangeTimerMax));

            // One kill counter per EnemyTypes value. RegisterEnemyDeath indexes it with the enum
            // cast to int, so the enum values must run from zero without gaps.
            currentEnemiesKilled = new int[(Enum.GetValues(typeof(EnemyTypes)).Length)];

            // Tells the GUI the maximum number of dash charges the ship can hold.
            GuiController.report.SetBoostChargeAvailableMaxValue(ShipController.control.ShipDashChargeQuantity());
        }

        // Seeding every sample with 1.0 makes the first average read as full health. The
        // CalculatePlayerHealthMAV call below therefore already adds one step of enemy strength.
        playerHealthHistory = new float[10];
        for(int i = 0; i < playerHealthHistory.Length; i++)
        {
            playerHealthHistory[i] = 1.0f;
        }

        CalculatePlayerHealthMAV();
        playerHealthMAVTimer = playerHealthMAVTimerStart;

        // The ship itself is the first entry in the collider check list.
        colliderCheckTransforms.Add(SetStaticShipObject.shipTransformCache.transform);
    }

    /// <summary>
    /// Treats the camera view as an axis-aligned rectangle on the XZ plane, built from the
    /// frustum's TopLeft and BottomRight corners; their y components are compared with world z.
    /// Points on an edge count as inside. With no FrustrumLocation instance, every point counts as
    /// visible.
    /// </summary>
    public bool WithinCameraView(Vector3 location)
    {
        if (FrustrumLocation.instance == null)
        {
            return true;
        }

        if (location.x < FrustrumLocation.instance.TopLeft().x)
        {
            return false;
        }

        if (location.x > FrustrumLocation.instance.BottomRight().x)
        {
            return false;
        }

        if (location.z < FrustrumLocation.instance.BottomRight().y)
        {
            return false;
        }

        if (location.z > FrustrumLocation.instance.TopLeft().y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called every playerHealthMAVTimerStart seconds from Update. Wrapping the index before the
    /// write keeps it within the ten slots. Example: after slot 9 the index is 10, so the next call
    /// resets it to 0 and overwrites the oldest sample.
    /// </summary>
    private void RecordPlayerHealth()
    {
           if(playerHealthHistoryIndex >= playerHealthHistory.Length)
           {
              playerHealthHistoryIndex = 0;
        }

        playerHealthHistory[playerHealthHistoryIndex] = ShipController.control.gameHealth / ShipController.control.ShipHealth();
        playerHealthHistoryIndex++;

        CalculatePlayerHealthMAV();
    }

    /// <summary>
    /// Plain mean over every slot, so one sample shifts the average by a tenth of its change.
    /// Example: nine samples at 1.0 and one at 0.4 give 0.94.
    /// </summary>
    private void CalculatePlayerHealthMAV()
    {
        playerHealthMAV = 0;
        for (int i = 0; i < playerHealthHistory.Length; i++)
        {
            playerHealthMAV += playerHealthHistory[i];
        }

        playerHealthMAV /= playerHealthHistory.Length;

        AdjustEnemyStrength();
    }

    /// <summary>
    /// Moves enemyStrengthIncrease by a tenth of the maximum per sample. It goes up while the
    /// average is above the cutoff and the bonus is below the maximum, and down while the average
    /// is below the cutoff and the bonus is above zero. At exactly the cutoff it is unchanged.
    /// </summary>
    private void AdjustEnemyStrength()
    {
        if(playerHealthMAV > enemyStrengthMAVCutoff)
        {
            // Health is good, increase enemy strenght
            if(enemyStrengthIncrease < enemyStrengthMaxIncreaseFromMAV)
            {
                // Add to the bonus
                enemyStrengthIncrease += enemyStrengthMaxIncreaseFromMAV / 10;
            }
            
        }
        else if (playerHealthMAV < enemyStrengthMAVCutoff)
        {
            // Health is not so good, reduce bonus, remember convert to health as reference percent
            if (enemyStrengthIncrease > 0)
            {
                // Remove from the bonus down to zero
                enemyStrengthIncrease -= enemyStrengthMaxIncreaseFromMAV / 10;
            }
        }

        // Both multipliers are written on every evaluation, so they always equal 1 plus the
        // current bonus. Example: a bonus of 0.03 gives 1.03.
        LevelController.levelcontroller.enemyDamageMultiplier = 1.0f + enemyStrengthIncrease;
        LevelController.levelcontroller.enemyHealthMultiplier = 1.0f + enemyStrengthIncrease;
    }

    /// <summary>
    /// Windows at or above zero are reduced by the frame time. Negative values are left alone, so
    /// an unused window rests just below zero instead of falling without limit.
    /// </summary>
    void DeductUsageTimers()
    {

        deltaChange = Time.deltaTime;

        if (this.usageAbyss >= 0f)
        {
            this.usageAbyss -= deltaChange;
        }

        if (this.usageAlternator >= 0f)
        {
            this.usageAlternator -= deltaChange;
        }

        if (this.usageBattery >= 0f)
        {
            this.usageBattery -= deltaChange;
        }

        if (this.usageCloak >= 0f)
        {
            this.usageCloak -= deltaChange;
        }

        if (this.usageEnergyPulse >= 0f)
        {
            this.usageEnergyPulse -= deltaChange;
        }

        if (this.usageDeployableLaser >= 0f)
        {
            this.usageDeployableLaser -= deltaChange;
        }

        if (this.usageDeployableRocket >= 0f)
        {
            this.usageDeployableRocket -= deltaChange;
        }

        if (this.usageDeployableRailgun >= 0f)
        {
            this.usageDeployableRailgun -= deltaChange;
        }

        if (this.usageDeployableDLA >= 0f)
        {
            this.usageDeployableDLA -= deltaChange;
        }

        if (this.usageForwardBeam >= 0f)
        {
            this.usageForwardBeam -= deltaChange;
        }

        if (this.usageMines >= 0f)
        {
            this.usageMines -= deltaChange;
        }

        if (this.usageMothershipStrike >= 0f)
        {
            this.usageMothershipStrike -= deltaChange;
        }

        if (this.usageOverclock >= 0f)
        {
            this.usageOverclock -= deltaChange;
        }
        if (this.usagePhaseBoost >= 0f)
        {
            this.usagePhaseBoost -= deltaChange;
        }
        if (this.usagePointDefense >= 0f)
        {
            this.usagePointDefense -= deltaChange;
        }
        if (this.usageQuantumMine >= 0f)
        {
            this.usageQuantumMine -= deltaChange;
        }
        if (this.usageShotgun >= 0f)
        {
            this.usageShotgun -= deltaChange;
        }
        if (this.usageRepair >= 0f)
        {
            this.usageRepair -= deltaChange;
        }
        if (this.usageSynthesizer >= 0f)
        {
            this.usageSynthesizer -= deltaChange;
        }
        if (this.usageTeleport >= 0f)
        {
            this.usageTeleport -= deltaChange;
        }
        if (this.usageTurboBoost >= 0f)
        {
            this.usageTurboBoost -= deltaChange;
        }
        if(this.usageBoostOrb >= 0f)
        {
            this.usageBoostOrb -= deltaChange;
        }
        if (this.usageTemporalField >= 0f)
        {
            this.usageTemporalField -= deltaChange;
        }
        if (this.usageTargetAcquisition >= 0f)
        {
            this.usageTargetAcquisition -= deltaChange;
        }
        if (this.usageRocketBarrage >= 0f)
        {
            this.usageRocketBarrage -= deltaChange;
        }
        if (this.usageIONStorm >= 0f)
        {
            this.usageIONStorm -= deltaChange;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Keeps the global listener volume in step with the player's volume setting. This runs
        // even on the menu instance.
        if(ShipController.control != null)
        {
            if (AudioListener.volume != ShipController.control.gameVolume)
            {
                AudioListener.volume = ShipController.control.gameVolume;
            }
        }
        
        // Menu scenes stop here, so none of the combat, docking or timer logic below runs for
        // them.
        if (ShipController.control.isMainMenu || isMainMenuController)
        {
            return;
        }

        // Cleared before the dock methods run, so each frame's fuel or cargo amount starts from
        // zero.
        dockCache = 0;

        // Order matters. CheckDockAudio reads the docking flags and healthRecharge before
        // CalcFuelDock and CalcResourceDock use and reset them, so it sees the requests made since
        // the last Update.
        CheckBounds();
        CheckStun();
        CheckDockAudio();

        CalcFuelDock();
        CalcResourceDock();

        DeductUsageTimers();

        // Manage the enemy deaths list and their detonation list

        if (enemyDeaths.Count > 0)
        {
            // Ages each death record by one frame and removes the expired ones.
            ManageEnemyDeathList();
        }


        // Run continuous weapons here
        if(synthesizerActive)
        {
            RunSynthesizer();
        }

        if(alternatorActive)
        {
            RunAlternator();
        }
        
        // While docked, a full garbage collection is forced every GCCounter seconds of docked
        // time. gctime keeps its value between dockings.
        if(resourceDocked || fuelDocked)
        {
            gctime += Time.deltaTime;
            if(gctime > GCCounter)
            {
                GC.Collect();
                gctime = 0f;
            }
        }


        if(!LevelController.levelcontroller.disableRandomOrbDrops)
        {
            if (ThreatSpawn.spawncontrol.InCombat())
            {
                // Orb timers run faster or slower with player health. The rate is interpolated
                // from lowHealthTimeAddition at an average of 0 to highHealthTimeAddition at 1.
                // Example: low 2, high 0.5 and an average of 0.6 give 1.1 seconds of progress per
                // real second.
                float time = Time.deltaTime * Mathf.Lerp(LevelController.levelcontroller.lowHealthTimeAddition, LevelController.levelcontroller.highHealthTimeAddition, playerHealthMAV);
                healthOrbTimer += time;
                powerOrbTimer += time;
                boostOrbTimer += time;
                surgeOrbTimer += time;
            }
        }


        // A new health sample is taken every playerHealthMAVTimerStart seconds. The timer resets
        // to the full interval, so any overshoot in the last frame is dropped.
        playerHealthMAVTimer -= Time.deltaTime;

        if(playerHealthMAVTimer <= 0)
        {
            playerHealthMAVTimer = playerHealthMAVTimerStart;
            RecordPlayerHealth();
        }

        ShipController.control.IncrementTimers();

        // Initial recharges of health and shield

        if (ShipController.control.gameHealth < ShipController.control.ShipHealth() && ShipController.control.HasFuel())
        {
            // Must also have fuel
            rechargeCache = ShipController.control.ShipHealth() * ShipController.control.ShipHealthRechargeRate() * Time.deltaTime;
            // Passive hull regeneration needs fuel and is clamped at maximum health. Example: 200
            // max health, a rate of 0.01 and a 0.02 s frame add 0.04 health.
            if (ShipController.control.gameHealth + rechargeCache > ShipController.control.ShipHealth())
            {
                ShipController.control.gameHealth = ShipController.control.ShipHealth(); 
            }
            else
            {
                ShipController.control.gameHealth += rechargeCache;
            }
        }

        // Counts down the post-hit delay set in deductHealth. Shield regeneration waits until it
        // is at or below zero.
        if(lastHitCounter > 0)
        {
            lastHitCounter -= Time.deltaTime;
        }

        if (ShipController.control.gameShield < ShipController.control.ShipShield() && ShipController.control.HasFuel() && lastHitCounter <= 0)
        {

            // Shields also hold still while stunned, during story sequences and in the main menu.
            // Regeneration is a fraction of max shield per second, clamped at the maximum.
            if(!ShipController.control.IsStunned() && !StoryController.controller.BusyWithStory() && !ShipController.control.isMainMenu)
            {
                // Must also have fuel and not been struck recently
                rechargeCache = ShipController.control.ShipShield() * ShipController.control.ShipShieldRechargeRate() * Time.deltaTime;
                if (ShipController.control.gameShield + rechargeCache > ShipController.control.ShipShield())
                {
                    ShipController.control.gameShield = ShipController.control.ShipShield();
                }
                else
                {
                    ShipController.control.gameShield += rechargeCache;
                }
            }
        }


        // Manage timers
        if (cooldownBonusTimer != 0)
        {
            // On expiry the effect stops, the timer is pinned to zero and the bonus returns to 1.
            // Pinning the timer to zero means the expiry is handled once.
            cooldownBonusTimer -= Time.deltaTime;
            if (cooldownBonusTimer <= 0)
            {
                // remove effect
                ShipGraphics.instance.OverclockActive.Stop();
                ShipGraphics.instance.OverclockActiveSound.Stop();

                // Timer has ended
                cooldownBonusTimer = 0;
                cooldownBonus = 1.0f;
            }
        }

        if (temporalFieldTimer != 0)
        {
            temporalFieldTimer -= Time.deltaTime;
            if (temporalFieldTimer <= 0)
            {
                // remove effect
                ShipGraphics.instance.temporalFieldEffect.Stop();

                // Timer has ended
                temporalFieldTimer = 0;
                temporalFieldTimeSlowAmount = 1.0f;
            }
        }

        if (targetAcquisitionTimer != 0)
        {
            targetAcquisitionTimer -= Time.deltaTime;
            if (targetAcquisitionTimer <= 0)
            {
                // remove effect
                ShipGraphics.instance.targetAcquisitionEffect.Stop();
                ShipGraphics.instance.targetAcquisitionAudio.Stop();

                // Timer has ended
                targetAcquisitionTimer = 0;
                targetAcquisitionAmount = 1.0f;
            }
        }

        // Keeps AsteroidExplodeReady true for 1.2 seconds after SetLastAsteroidDeadPosition.
        if (lastAsteroidExplodeTimer > 0)
        {
            lastAsteroidExplodeTimer -= Time.deltaTime;
        }


        // Objectives are not polled while an endless run is active. With no EndlessController in
        // the scene, they are polled every frame until complete.
        if (!objectivesComplete)
        {
            if (EndlessController.instance == null)
            {
                LoopObjectives();
            }
            else if (!EndlessController.instance.insideEndless)
            {
                LoopObjectives();
            }

        }

        if (objectivesComplete)
        {
            if (!levelFinish)
            {
                bool finishedReady = true;

                // Every frame after the objectives complete, each ending event not yet triggered
                // is triggered, and the level waits until all of them report resolved. An empty
                // endingEvents array finishes at once.
                foreach (EndEvent endevent in endingEvents)
                {
                    if (!endevent.EventTriggered())
                    {
                        endevent.TriggerEvent();
                    }

                    if (!endevent.EventResolved())
                    {
                        finishedReady = false;
                    }
                }

                if (finishedReady)
                {
                    levelFinish = true;
                    Debug.Log("Game Finished triggers occuring here");

                    // Activates each ending trigger that has not fired yet. levelFinish ensures
                    // this block runs only once.
                    foreach (EndTrigger endTrigger in endingTriggers)
                    {
                        if (!endTrigger.HasActivated())
                        {
                            endTrigger.Activate();
                        }
                    }
                }
            }
        }

        // Play time is kept in milliseconds and accumulated every frame.
        ShipController.control.playedGameTime += (long)( Time.deltaTime * 1000 ); // record play time as well

        // Manage power orb live weapons
        // do the firing loop
        // fire if legal
        for (int i = 0; i < orbsLive.Count; i++)
        {
            // Each orb's laser starts the frame disabled. FireAtEnemy is only reached for orbs
            // that are in range and have a target.
            orbsLive[i].laser.enabled = false;

            // An orb out of range drops its target, turns its collider back on and skips firing
            // this frame.
            if(orbsLive[i].OutOfRange())
            {
                orbsLive[i].hasEnemy = false;
                orbsLive[i].currentEnemy = null;
                orbsLive[i].col.enabled = true;
                continue;
            }

            if(orbsLive[i].hasEnemy)
            {
                orbsLive[i].FireAtEnemy();
            }
        }
    }

    void CheckStun()
    {
        if(ShipController.control.IsStunned())
        {
        }
    }

    /// <summary>
    /// Divides the base price by the lootbox price-drop bonus and truncates toward zero. Example:
    /// 1000 with a 1.25 bonus costs 800, and 999 costs 799. CalculateSystemUpgradeCost below does
    /// the same with the research bonus.
    /// </summary>
    public int CalculateWeaponCost(int value)
    {
        float bonus = LootboxController.instance.GetBonusValue(LootboxBonusType.ShipTurretUpgradesPriceDrop);

        value = (int)(value / bonus);

        return value;
    }

    public int CalculateSystemUpgradeCost(int value)
    {
        float bonus = LootboxController.instance.GetBonusValue(LootboxBonusType.ShipResearchUpgradePriceDrop);

        value = (int)(value / bonus);

        return value;
    }


    /// <summary>
    /// Rebuilds the objectives text on every call, one line per objective ended by CRLF, and sends
    /// it to the GUI when a report exists. An empty objectives array counts as complete.
    /// </summary>
    private void LoopObjectives()
    {
        bool complete = true;
        string text = string.Empty;
        foreach (Objective obj in objectives)
        {
            text = text + obj.ObjectiveText() + "\r\n";

            if (!obj.ObjectiveComplete())
            {
                complete = false;
            }
        }

        if (GuiController.report != null)
        {
            GuiController.report.reportObjectiveInfo(text);
        }

        if (complete)
        {
            objectivesComplete = true;
        }
    }

    /// <summary>
    /// Frame counter that gates CalculateTransfer. While docking continuously, the first frame
    /// finds 0, recalculates, sets it to 2, and the transfer step adds 1 to make 3. Each later
    /// docked frame takes 1 off and adds 1 back, so the first frame's rate holds until docking
    /// lapses for three frames or addResources recalculates it.
    /// </summary>
    int resourceTransferTimeout = 0;

    /// <summary>
    /// Unloads cargo while docked. Resources go to ShipController.AddResources at
    /// transferAmountPerSecond while cargo volume falls by resourcePercentagePerSecond of capacity,
    /// so both empty at about the same time; the final remainder is flushed in one step.
    /// </summary>
    void CalcResourceDock()
    {
        if(resourceTransferTimeout > 0)
        {
            resourceTransferTimeout--;
        }

        if(resourceDocked)
        {
            if(bossMode && !okRepairRefuelBossMode)
            {
                return;
            }

            if(disallowCargoDrop)
            {
                return;
            }

            if(resourceTransferTimeout == 0)
            {
                // Only calculat eevery 2 frames 
                CalculateTransfer();
                
                resourceTransferTimeout = 2;
            }

            // Cargo is deducted to % of resources 
            dockCache = Convert.ToInt32(transferAmountPerSecond * Time.deltaTime);

            // Convert.ToInt32 rounds to the nearest integer, with ties going to even. Example: 400
            // per second over a 0.016 s frame is 6.4, which becomes 6. Negative results are
            // clamped to zero.
            if (dockCache < 0)
            {
                dockCache = 0;
            }

            // Cargo volume removed this frame, a fixed share of capacity. Example: capacity 100 at
            // a rate of 0.2 removes 0.32 in a 0.016 s frame.
            float cargoCache = ( ShipController.control.ShipCargo() * resourcePercentagePerSecond * Time.deltaTime );

            if (cargoCache < 0)
            {
                cargoCache = 0;
            }

                // Record transfer for resource counter

                resourceCache += Convert.ToInt32(dockCache);
            // If either the resources or the cargo would reach zero or below, everything left is
            // transferred and both are zeroed, so no fractional remainder stays on board.
            if ((ShipController.control.gameResources - Convert.ToInt32(dockCache)) <= 0 || (ShipController.control.gameCargo - cargoCache) <= 0)
            {
                resourceTransferTimeout++;
                ShipController.control.AddResources(ShipController.control.gameResources, false);
                ThreatSpawn.spawncontrol.curlevel.resourcesCollected += ShipController.control.gameResources;
                ShipController.control.gameResources = 0;
                ShipController.control.gameCargo = 0;
                resourceCache = 0;
            }
            else
            {
                resourceTransferTimeout++;
                ShipController.control.AddResources(Convert.ToInt32(dockCache), false);
                ShipController.control.gameResources -= Convert.ToInt32(dockCache);
                ThreatSpawn.spawncontrol.curlevel.resourcesCollected += Convert.ToInt32(dockCache);

                ShipController.control.gameCargo -= cargoCache;
                
            }

            // resourceCache is the running total shown by the GUI. After the final flush it is
            // zero, which ends the transfer display and stops the drop-off effects.
            if(resourceCache > 0)
            {
                GuiController.report.ReportResourceTransfer(resourceCache);

                if (!ShipGraphics.instance.resourceDropOff.isPlaying)
                {
                    ShipGraphics.instance.resourceDropOff.Play();
                    ShipGraphics.instance.resourceAudio.Play();
                }

            }
            else
            {

                GuiController.report.FinishResourceTransfer();
                ShipGraphics.instance.resourceDropOff.Stop();
                ShipGraphics.instance.resourceAudio.Stop();
            }


            // reset for next loop
            resourceDocked = false;
        }
    }

    // Calcualte the transfer amount per second, based on the amount cunnetly stored
    void CalculateTransfer()
    {
        // Transfer speed with a full cargo hold
        float transferper5 = ShipController.control.ShipCargo() * resourcePercentagePerSecond;
        // then transfer for a ratio of this over filled cargo hold 

        float ratio = ( ShipController.control.gameCargo / transferper5);

        // The speed is chosen so resources empty in the same time the cargo does. Example:
        // capacity 100 at 0.2 unloads 20 volume per second; 50 volume on board gives a ratio of
        // 2.5 seconds; 1000 resources over 2.5 seconds is 400 per second.
        transferAmountPerSecond = (int)(ShipController.control.gameResources / ratio);
    }

    /// <summary>
    /// On a fuel dock, refuels by fuelPercentPerSecond of capacity, repairs the hull when allowed
    /// and drives the matching effects. Off the dock, it charges the level's per-second fuel use
    /// through deductFuel.
    /// </summary>
    void CalcFuelDock()
    {
        healthRecharge = 0;

        if (fuelDocked)
        {
            isOnFuelDock = true;

            // Example: a 200-unit tank at 0.1 per second over a 0.02 s frame adds 0.4 fuel.
            dockCache = fuelPercentPerSecond * Time.deltaTime * ShipController.control.ShipFuel();

            if (ShipController.control.gameFuel + dockCache  > ShipController.control.ShipFuel())
            {
                ShipController.control.gameFuel = ShipController.control.ShipFuel();
                // Zeroing dockCache once the tank is full is what turns the fuel effects off
                // further down.
                dockCache = 0;

             }
            else
            {
                ShipController.control.gameFuel += dockCache;                
            }

            // Check if can repair here
            if (bossMode && !okRepairRefuelBossMode)
            {
                // no repair in boss mode
                ShipGraphics.instance.repairEffects.Stop();
                ShipGraphics.instance.repairAudio.Stop();
            }
            else
            {
                // Repair needs missing health, repair allowed, no stun and no active story. If any
                // of these fails, the repair effects are stopped.
                if (ShipController.control.gameHealth < ShipController.control.ShipHealth() && !disallowRepair && !ShipController.control.IsStunned() && !StoryController.controller.BusyWithStory())
                {
                    if (!ShipGraphics.instance.repairEffects.isPlaying)
                    {
                        ShipGraphics.instance.repairEffects.Play();
                        ShipGraphics.instance.repairAudio.Play();
                    }

                    // Example: 300 max health at 0.05 per second over a 0.02 s frame repairs 0.3,
                    // clamped at the maximum. A nonzero value also keeps CheckDockAudio from
                    // stopping the repair effects next frame.
                    healthRecharge = ShipController.control.ShipHealth() * healthPercentPerSecond * Time.deltaTime;

                    if (ShipController.control.gameHealth + healthRecharge > ShipController.control.ShipHealth())
                    {
                        ShipController.control.gameHealth = ShipController.control.ShipHealth();
                    }
                    else
                    {
                        ShipController.control.gameHealth += healthRecharge;
                    }
                }
                else
                {
                    ShipGraphics.instance.repairEffects.Stop();
                    ShipGraphics.instance.repairAudio.Stop();
                }
            }
            

            if (dockCache > 0)
            {
                if (!ShipGraphics.instance.fuelCollection.isPlaying)
                {
                    ShipGraphics.instance.fuelCollection.Play();
                    ShipGraphics.instance.fuelAudio.Play();
                }
            }
            else
            {
                ShipGraphics.instance.fuelCollection.Stop();
                ShipGraphics.instance.fuelAudio.Stop();
            }
            // reset for next loop
            fuelDocked = false;

        }
        else
        {
            // Off the dock, fuel drains continuously at the level's rate, and deductFuel scales it
            // again by fuelUsageMultiplier.
            isOnFuelDock = false;

            // Deduct Fuel for being in warp
           
            deductFuel(LevelController.levelcontroller.fuelUsagePerSecond * Time.deltaTime);  // full usage per sec on levelcontroller

        }

    }

    /// <summary>
    /// Stops docking effects still playing after docking has ended; Stop(true) also stops child
    /// particle systems. The repair effects are stopped only if the last CalcFuelDock restored no
    /// health.
    /// </summary>
    void CheckDockAudio()
    {
        if (!resourceDocked && ShipGraphics.instance.resourceDropOff.isPlaying)
        {
            ShipGraphics.instance.resourceDropOff.Stop(true);
            ShipGraphics.instance.resourceAudio.Stop();
        }

        if (!fuelDocked && ShipGraphics.instance.fuelCollection.isPlaying)
        {
            ShipGraphics.instance.fuelCollection.Stop(true);
            ShipGraphics.instance.fuelAudio.Stop();
        }

        if (!fuelDocked && ShipGraphics.instance.repairEffects.isPlaying && healthRecharge == 0)
        {
            ShipGraphics.instance.repairEffects.Stop(true);
            ShipGraphics.instance.repairAudio.Stop();
        }
    }

    /// <summary>
    /// The warning is shown every frame while out of bounds. The grace timer accumulates only until
    /// it passes OutOfBoundsDamageTime, and from then on damage is applied every frame.
    /// </summary>
    void CheckBounds()
    {
        if (outofBounds)
        {
            // Per-frame damage is (max health + max shield) × rate × frame time, rounded, and it
            // lands one unit above the ship. Example: 1000 health, 500 shield, a rate of 0.1 and a
            // 0.02 s frame give 3. The damage then goes through deductHealth's scaling like any
            // other hit.
            if (DamageTimer > OutOfBoundsDamageTime)
            {
                // Deduct health from player immediately 

                deductHealth(Convert.ToInt32(ShipController.control.ShipHealth() * OutOfBoundsTotalhealthPercentagePerSecond * Time.deltaTime +
                       ShipController.control.ShipShield() * OutOfBoundsTotalhealthPercentagePerSecond * Time.deltaTime), SetStaticShipObject.shipTransformCache.transform.position + new Vector3(0, 1, 0));
            }
            else
            {
                DamageTimer += Time.deltaTime;
            }

            // Put out bounds warning
            GuiController.report.ReportOutOfBounds(true);

        }
        else
        {
            // Coming back inside the bounds restarts the grace period from zero.
            DamageTimer = 0;

            if (GuiController.report != null)
            {
                GuiController.report.ReportOutOfBounds(false);
            }
        }
    }

    // Health etc

    public void deductHealth(int damage, Vector3 position, bool shieldOnly = false)
    {
        // Story sequences and invulnerability block all damage before any state changes, including
        // the post-hit shield delay.
        if(StoryController.controller.BusyWithStory())
        {
            // do no damage to players in story mode
            return;
        }

        if (invulnerable)
        {
            // do no damage when invulnerable
            return;
        }

        // Shield-only hits skip the low-health reduction, the damage multiplier, the armor bonus
        // and the shield recharge delay. They never touch the hull or trigger death. The shield is
        // clamped at zero, and the challenge stat records only what the shield absorbed.
        if (shieldOnly) // used by mine
        {

            if (ShipController.control.gameShield - damage < 0)
            {
                if (ChallengeController.instance != null)
                {
                    if (ChallengeController.instance.insideChallenge)
                    {
                        ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.ShieldDamage, ShipController.control.gameShield);
                    }
                }

                ShipController.control.gameShield = 0;
             }
            else
            {
                if (ChallengeController.instance != null)
                {
                    if (ChallengeController.instance.insideChallenge)
                    {
                        ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.ShieldDamage, damage);
                    }
                }

                ShipController.control.gameShield -= damage;
            }
            
            return;
        }

        // Damage is reduced when shields are already down. Below 66% health it drops to 80%, below
        // 33% to 50%, and below 10% to 30%, each truncated. Example: health 50 of 100 and a hit of
        // 25 gives 20.
        if(ShipController.control.gameShield <= 0)
        {
            healthPercent = ShipController.control.gameHealth / ShipController.control.ShipHealth();

            if(healthPercent < 0.66)
            {
                if(healthPercent < 0.1)
                {
                    damage = (int)(damage * 0.3);
                }
                else if(healthPercent < 0.33)
                {
                    damage = (int)(damage * 0.5);
                }
                else
                {
                    damage = (int)(damage * 0.8);
                }
            }
        }

        // Example: 20 damage with an enemy multiplier of 1.1 and an armor bonus of 1.0 gives 22.
        // With an armor bonus of 2.0 it gives 11.
        cacheDamage = Convert.ToInt32(damage * LevelController.levelcontroller.enemyDamageMultiplier / LootboxController.instance.GetBonusValue(LootboxBonusType.ShipArmor));

        // Every damaging hit restarts the shield recharge delay, hits to the hull included.
        lastHitCounter = shieldHitRechargeCountdown - ShipController.control.ShipShieldRechargeTimeReduction();

        // When a hit exceeds the shield, the shield absorbs what it has and the rest goes to the
        // hull. Example: 30 shield and a hit of 50 leave the shield at 0 and take 20 from health.
        if (ShipController.control.gameShield > 0)
        {
            // deduct your own shield
            if (ShipController.control.gameShield - cacheDamage < 0)
            {
                if (ChallengeController.instance != null)
                {
                    if (ChallengeController.instance.insideChallenge)
                    {
                        ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.ShieldDamage, ShipController.control.gameShield);
                    }
                }

                if (ChallengeController.instance != null)
                {
                    if (ChallengeController.instance.insideChallenge)
                    {
                        ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.HullDamage, cacheDamage - ShipController.control.gameShield);
                    }
                }

                ShipController.control.gameHealth -= (cacheDamage - ShipController.control.gameShield);
                ShipController.control.gameShield = 0;
            }
            else
            {
                if (ChallengeController.instance != null)
                {
                    if (ChallengeController.instance.insideChallenge)
                    {
                        ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.ShieldDamage, cacheDamage);
                    }
                }

                // The shield flash receives the hit's size relative to maximum shield.
                GuiController.report.FlashShield(cacheDamage / ShipController.control.ShipShield());
                ShipController.control.gameShield -= cacheDamage;
            }

            PlayerShieldHit.pshit.ShieldHit(position);
        }
        else
        {
            if (ChallengeController.instance != null)
            {
                if (ChallengeController.instance.insideChallenge)
                {
                    ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.HullDamage, cacheDamage);
                }
            }

            // deduct from health
            ShipController.control.gameHealth -= cacheDamage;

        }

        // Kill the player
        if (ShipController.control.gameHealth <= 0 && !playerDied)
        {
            // playerDied makes the death sequence start once, even if more hits arrive while
            // health is at or below zero.
            PlayerIsDead();
            playerDied = true;
            ShipController.control.hasDied = true;
        }
    }

    public bool IsInvulernable()
    {
        return invulnerable;
    }

    public void SetInvulernable(bool status)
    {
        invulnerable = status;
    }

    public void SetNanoCoreUsage(bool status)
    {
        allowNanoCoreUse = status;
    }

    public bool CanUseNanoCore()
    {
        return allowNanoCoreUse;
    }

    /// <summary>
    /// Replaces any remaining stun time rather than adding to it.
    /// </summary>
    public void StunHit(float time)
    {
        ShipController.control.stunTime = time;
    }

    /// <summary>
    /// Called by name through Unity's Invoke. Each call flips the sign of the level's strafe
    /// direction and schedules the next flip after a new random delay.
    /// </summary>
    void changeStafeDirection()
    {
        LevelController.levelcontroller.enemyStrafeDirection *= -1;
        Invoke("changeStafeDirection", UnityEngine.Random.Range(LevelController.levelcontroller.enemyStafeChangeTimerMin, LevelController.levelcontroller.enemyStafeChangeTimerMax));
    }

    // Fuel Usage

    public void deductFuel(float fuelUsage)
    {
        // Cost is scaled by the level's fuelUsageMultiplier here and in checkFuel, so callers pass
        // the base cost to both.
        ShipController.control.gameFuel -= (fuelUsage * LevelController.levelcontroller.fuelUsageMultiplier);
    }

    public bool checkFuel(float fuelUsage)
    {
        // Succeeds only if fuel would remain: the spend must leave strictly more than zero.
        // Example: 10 fuel with a cost of 5 and a multiplier of 2 fails.
        if (ShipController.control.gameFuel - (fuelUsage * LevelController.levelcontroller.fuelUsageMultiplier) > 0)
        {
            return true;
        }

        // no fuel available
        return false;
    }


    /// <summary>
    /// Maps a subsystem to its fuel cost and tests that cost with checkFuel. Any type without a
    /// branch here returns true.
    /// </summary>
    public bool checkFuelForSubsystem(SubSystemType type)
    {

        if(type == SubSystemType.BlackHoleGenerator)
        {
            if(!checkFuel(ShipController.control.BlackHoleFuelUsage()))
            {
                return false;
            }
            
        }
        else if(type == SubSystemType.Cloak)
        {
            if(!checkFuel(ShipController.control.CloakFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.DeathPulse)
        {
            if(!checkFuel(ShipController.control.DeathPulseFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.DeployableDLA)
        {
            if(!checkFuel(ShipController.control.DeployableDLAFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.DeployableRail)
        {
            if(!checkFuel(ShipController.control.DeployableRailFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.DeployableRocket)
        {
            if(!checkFuel(ShipController.control.DeployableRocketFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.DeployableTurret)
        {
            if(!checkFuel(ShipController.control.DeployableTurretFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.ForwardBeam)
        {
            if(!checkFuel(ShipController.control.ForwardBeamFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.MothershipStrike)
        {
            if(!checkFuel(ShipController.control.MothershipStrikeFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.Overclock)
        {
            if(!checkFuel(ShipController.control.OverclockFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.PointDefense)
        {
            if(!checkFuel(ShipController.control.PointDefenseFuel()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.QuantumMines)
        {
            if(!checkFuel(ShipController.control.QuantumMineFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.Repair)
        {
            if(!checkFuel(ShipController.control.RepairFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.Shotgun)
        {
            if(!checkFuel(ShipController.control.ShotgunFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.Teleport)
        {
            if(!checkFuel(ShipController.control.TeleportFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.TurboBoost)
        {
            if(!checkFuel(ShipController.control.TurboFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.TemporalField)
        {
            if(!checkFuel(ShipController.control.TemporalFieldFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.TargetAcquisition)
        {
            if(!checkFuel(ShipController.control.TargetAcquisitionFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.RocketBarrage)
        {
            if(!checkFuel(ShipController.control.RocketBarrageFuelUsage()))
            {
                return false;
            }
        }
        else if(type == SubSystemType.IonStorm)
        {
            if(!checkFuel(ShipController.control.IONStormFuelUsage()))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Logs the death for the current level and plays the ship's death animation. deductHealth sets
    /// the died flags after this returns.
    /// </summary>
    public void PlayerIsDead()
    {
        // Quick event logging
        LoggingAssistant.PlayerDied(ShipController.control.currentLevel);

        PlayerDiedAnimation playerAnimation = SetStaticShipObject.ship.GetComponent<PlayerDiedAnimation>();
        playerAnimation.Run();
    }

    public bool IsPlayerCloaked()
    {
        return playerCloaked;
    }

    /// <summary>
    /// IsPlayerDead reads ShipController.control.hasDied, while PlayerDied reads this controller's
    /// own flag. deductHealth sets both together.
    /// </summary>
    public bool IsPlayerDead()
    {
        return ShipController.control.hasDied;
    }

    /// <summary>
    /// Cloak blocks both enemy fire and enemy tracking. Death blocks only enemy fire, so enemies
    /// can still track a dead player who is not cloaked.
    /// </summary>
    public bool CanEnemyFire()
    {
        if (IsPlayerCloaked() || IsPlayerDead())
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool CanEnemyTrack()
    {
        if (IsPlayerCloaked())
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The player cannot fire while dead or cloaked.
    /// </summary>
    public bool CanPlayerFire()
    {
        if (IsPlayerDead())
        {
            return false;
        }

        if (IsPlayerCloaked())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// After death the cloak is forced off, and requests to set it are ignored.
    /// </summary>
    public void SetCloakedStatus(bool status)
    {

        if(playerDied)
        {
            playerCloaked = false;
            return;
        }

        playerCloaked = status;
    }

    // Kaboom

    Vector3 lastAsteroidExplodePosition;
    float lastAsteroidExplodeTimer;

    /// <summary>
    /// Opens a 1.2-second window during which AsteroidExplodeReady is true and
    /// LastAsteroidDeadPosition returns this point. A newer explosion replaces both.
    /// </summary>
    public void SetLastAsteroidDeadPosition(Vector3 position)
    {
        lastAsteroidExplodePosition = position;
        lastAsteroidExplodeTimer = 1.2f;
    }

    public Vector3 LastAsteroidDeadPosition()
    {
        return lastAsteroidExplodePosition;
    }

    public bool AsteroidExplodeReady()
    {
        if (lastAsteroidExplodeTimer > 0)
        {
            return true;
        }
            
         return false;
    }

    /// <summary>
    /// Sums the health of recent enemy deaths within radius of location, counting the boundary as
    /// inside. With no recent deaths it returns 0.
    /// </summary>
    public float EnemyHealthExplodedNearby( Vector3 location, float radius )
    {
        float value = 0;

        for (int i = 0; i < enemyDeaths.Count; i++)
        {
            if (Vector3.Distance(enemyDeaths[i].location, location) <= radius)
            {
                value += enemyDeaths[i].health;
            }
        }

        return value;
    }


    /// <summary>
    /// One recent enemy death: its health, where it died, and how many more ManageEnemyDeathList
    /// passes it survives.
    /// </summary>
    [Serializable]
    public class EnemyDeath
    {
        public float health;
        public Vector3 location;
        public int frames;
    }

    /// <summary>
    /// Counts each record down and removes it at zero. Stepping the index back after a removal
    /// keeps the next record from being skipped. Example: a record registered with 2 frames is
    /// removed on the second pass.
    /// </summary>
    public void ManageEnemyDeathList()
    {
        for (int i = 0; i < enemyDeaths.Count; i++)
        {
            enemyDeaths[i].frames--;

            if (enemyDeaths[i].frames <= 0)
            {
                enemyDeaths.Remove(enemyDeaths[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// Records a kill in the death list, the per-type and total counters, the lootbox tallies and
    /// any active challenge. Menu instances ignore it.
    /// </summary>
    public void RegisterEnemyDeath(EnemyTypes et, float health, Vector3 location)
    {
        if (!isMainMenuController)
        {
            EnemyDeath ed = new EnemyDeath();
            ed.health = health;
            ed.location = location;
            ed.frames = 2;

            enemyDeaths.Add(ed);

            // Count me some enemies down

            currentEnemiesKilled[(int)et]++;

            // Add some total enemy kills
            ShipController.control.enemiesKilled++;
            LootboxController.instance.AddTotalKill();

            if(ChallengeController.instance != null)
            {
                if (ChallengeController.instance.insideChallenge)
                {
                    ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.EnemyKills, 1);
                }
            }

            // Per-type lootbox counters. An enemy type without a case here only adds to the totals
            // above.
            switch (et)
            {
                case EnemyTypes.ScoutShip:
                    LootboxController.instance.AddScoutKill();
                    break;
                case EnemyTypes.LightAttack:
                    LootboxController.instance.AddFighterKill();
                    break;
                case EnemyTypes.LightCorvette:
                    LootboxController.instance.AddCorvetteKill();
                    break;
                case EnemyTypes.HeavyCorvette:
                    LootboxController.instance.AddHeavyCorvetteKill();
                    break;
                case EnemyTypes.LightFrigate:
                    LootboxController.instance.AddLightFrigateKill();
                    break;
                case EnemyTypes.HeavyFrigate:
                    LootboxController.instance.AddHeavyFrigateKill();
                    break;
                case EnemyTypes.CapitalShip:
                    LootboxController.instance.AddCapitalKill();
                    break;
                case EnemyTypes.IonFrigate:
                    LootboxController.instance.AddIonKill();
                    break;
                case EnemyTypes.Turret:
                    LootboxController.instance.AddTurretKill();
                    break;
                case EnemyTypes.Assassin:
                    LootboxController.instance.AddAssassinKill();
                    break;
                case EnemyTypes.T2Assassin:
                    LootboxController.instance.AddT2AssassinKill();
                    break;
                case EnemyTypes.T2ScoutShip:
                    LootboxController.instance.AddT2ScoutKill();
                    break;
                case EnemyTypes.T2LightCorvette:
                    LootboxController.instance.AddT2CorvetteKill();
                    break;
                case EnemyTypes.T2LightAttack:
                    LootboxController.instance.AddT2FighterKill();
                    break;
                case EnemyTypes.T2LightFrigate:
                    LootboxController.instance.AddT2LightFrigateKill();
                    break;
                case EnemyTypes.T2IonFrigate:
                    LootboxController.instance.AddT2IonFrigateKill();
                    break;
                case EnemyTypes.EmpBeetleShip:
                    LootboxController.instance.AddBoomerKill();
                    break;
                case EnemyTypes.T2HeavyCorvette:
                    LootboxController.instance.AddT2HeavyCorvetteKill();
                    break;
            }

        }
    }

    /// Clean Up after Death etc

    public void CleanUp()
    {
        // Turn off all the projectiles, all the lasers, etc    
        BaseProjectile[] allProjectiles = FindObjectsOfType<BaseProjectile>();
        // Deactivates every active player and enemy projectile found in the scene. It then removes
        // this run's easy asteroids from the level's stored count and saves the ship, the
        // buildings and any endless progress.
        foreach (BaseProjectile be in allProjectiles)
        {
            be.gameObject.SetActive(false);
        }


        BaseEnemyProjectile[] allEnemyProjectiles = FindObjectsOfType<BaseEnemyProjectile>();
        foreach (BaseEnemyProjectile be in allEnemyProjectiles)
        {
            be.gameObject.SetActive(false);
        }

        // If no level data matches the current level tag, the asteroid count is left unchanged,
        // but saving still happens.
        LevelData curlevel = ShipController.control.FindLevelDataByTag(ShipController.control.currentLevel);

        if (curlevel != null)
        {
            curlevel.easyAsteroids -= ShipController.control.gameEasyAsteroids;
        }

        ShipController.control.Save();
        BuildingController.instance.Save();
        if (EndlessController.instance != null)
        {
            EndlessController.instance.Save();
        }
    }

    /// <summary>
    /// Schedules EndDemoInvokee on this component after three seconds through Unity's Invoke.
    /// </summary>
    public void EndDemo()
    {
        Invoke("EndDemoInvokee", 3f);
    }

    /// <summary>
    /// Keeps each transform at most once. Removing a transform that is not in the list does
    /// nothing.
    /// </summary>
    public void AddTransformToColliderCheckList(Transform trans)
    {
        if (!colliderCheckTransforms.Contains(trans))
        {
            colliderCheckTransforms.Add(trans);
        }
    }

    public void RemoveTransformFromColliderChecklist(Transform trans)
    {
        if (colliderCheckTransforms.Contains(trans))
        {
            colliderCheckTransforms.Remove(trans);
        }
    }

    /// <summary>
    /// Returns true as soon as any tracked transform is nearer than the threshold. The threshold is
    /// compared with squared distance, so callers pass the radius squared: a 4-unit radius needs
    /// 16. Destroyed or null entries are skipped.
    /// </summary>
    public bool DistanceCheckForProjectileActivation(Vector3 position, float checkColliderSquare)
    { 

        for (int i = 0; i < colliderCheckTransforms.Count; i++)
        {
            if(colliderCheckTransforms[i] != null)
            {
                if((colliderCheckTransforms[i].position - position).sqrMagnitude < checkColliderSquare)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Warp keys, lootboxes and nanocores only run their own Claim. Every other resource is
    /// claimed, valued, and loaded into cargo if there is room.
    /// </summary>
    public void addResources(Resource res)
    {
        if(res.typeOfResource != ResourceType.warpkey
            && res.typeOfResource != ResourceType.lootbox
            && res.typeOfResource != ResourceType.nanocore)
        {
            int value = res.Claim();

            // Value chain: the claimed value times the mined-resource bonus, truncated, then times
            // the level and ship multipliers, rounded. Example: 100 with a 1.2 bonus is 120, and
            // multipliers of 1.5 and 1.0 make 180.
            value = (int)(value * LootboxController.instance.GetBonusValue(LootboxBonusType.MinedResourceValue));
            float space = res.spaceRequired;

            value = System.Convert.ToInt32(value * LevelController.levelcontroller.levelResourceMultiplier * ShipController.control.ResourceMultiplier());

            if (ChallengeController.instance != null)
            {
                if (ChallengeController.instance.insideChallenge)
                {
                    ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.ResourcesGathered, value);
                }
            }

            if(res.isGemResource)
            {
                LootboxController.instance.AddGemFound();
            }

            // While the docking timeout is running, the transfer rate is recalculated from the
            // current cargo and resources before this pickup is added.
            if(resourceTransferTimeout != 0)
            {
                CalculateTransfer();
            }
            // Make sure we have cargo space
            if (ShipController.control.gameCargo + space <= ShipController.control.ShipCargo())
            {
                // If the pickup fits, both its value and its volume are added. If the hold is
                // exactly full, nothing is added and the GUI reports it. If the pickup fits only
                // partly, the hold is set to full and the whole value is still added.
                ShipController.control.gameResources += value;
                    ShipController.control.gameCargo += space;

                GuiController.report.QueueResource(res.typeOfResource, value);
            }
            else if (ShipController.control.ShipCargo() == ShipController.control.gameCargo)
            {
                GuiController.report.ReportResourceFull();
                // report cargo is full and no resources used
            }
            else
            {
                ShipController.control.gameCargo = ShipController.control.ShipCargo(); // just use the max
                ShipController.control.gameResources += value;
                GuiController.report.QueueResource(res.typeOfResource, value);
            }
        }
        else if (res.typeOfResource == ResourceType.warpkey)
        {
           ((WarpKey)res).Claim();
        }
        else if (res.typeOfResource == ResourceType.lootbox)
        {
            ((LootboxPickup)res).Claim();
        }
        else if(res.typeOfResource == ResourceType.nanocore)
        {
            ((NanocorePickup)res).Claim();
        }
    }

    /// <summary>
    /// Reports a full hold only on exact equality. CheckCargoFullNoPing tests at-or-above and
    /// reports nothing.
    /// </summary>
    public void CheckCargo()
    {
        if (ShipController.control.gameCargo == ShipController.control.ShipCargo())
        {
            GuiController.report.ReportResourceFull();
        }
    }

    public bool CheckCargoFullNoPing()
    {
        if (ShipController.control.gameCargo >= ShipController.control.ShipCargo())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the carried resources to a fixed, very large value.
    /// </summary>
    public void SummonBoss()
    {
        ShipController.control.gameResources = 99999999;
    }

    public bool PlayerDied()
    {
        return playerDied;
    }

    /// <summary>
    /// Resets the running total shown during a resource transfer.
    /// </summary>
    public void StartResourceTransfer()
    {
        resourceCache = 0;
    }

    // Abilities

    public bool ActivateDeathPulse()
    {
        // Pattern shared by the Activate methods below: find the weapon if unset, require
        // availability and enough fuel, spend the fuel through deductFuel, fire, then extend the
        // ability's usage window. A false result means no fuel was spent.
        if(deathPulseWeapon == null)
        {
            deathPulseWeapon = FindObjectOfType<DeathPulse>();
        }

        if (ShipController.control.DeathPulseAvailable() && checkFuel(ShipController.control.DeathPulseFuelUsage()))
        {

            deductFuel(ShipController.control.DeathPulseFuelUsage());

            deathPulseWeapon.FireDeathPulse();

            // From the initial -1, this opens a 2-second JustUsedEnergyPulse window.
            usageEnergyPulse += 3f;

            return true;
        }

        return false;
    }

    public bool ActivateMothershipStrike()
    {
        if (mothershipStrikeWeapon == null)
        {
            mothershipStrikeWeapon = FindObjectOfType<MothershipStrikeWeapon>();
        }

        // On a level where the strike is not active, it plays the failure response and returns
        // before checking fuel.
        if(!mothershipStrikeWeapon.activeOnThisLevel)
        {
            mothershipStrikeWeapon.FireFail();
            return false;
        }

        if (ShipController.control.MothershipStrikeAvailable() && checkFuel(ShipController.control.MothershipStrikeFuelUsage()))
        {

            deductFuel(ShipController.control.MothershipStrikeFuelUsage());

            mothershipStrikeWeapon.Fire(SetStaticShipObject.shipTransformCache.position);

            usageMothershipStrike += 5f;

            return true;
        }

        return true;
    }


    public bool ActivateDeployableTurret()
    {
        // All deployables share one DeployableTurretWeapon. The SubSystemType passed to Deploy
        // selects the turret, and each type has its own availability check, fuel cost and usage
        // window.
        if (deployableTurretWeapon == null)
        {
            deployableTurretWeapon = FindObjectOfType<DeployableTurretWeapon>();
        }

        if (ShipController.control.DeployableTurretAvailable() && checkFuel(ShipController.control.DeployableTurretFuelUsage()))
        {

            deductFuel(ShipController.control.DeployableTurretFuelUsage());


            deployableTurretWeapon.Deploy(SubSystemType.DeployableTurret);

            usageDeployableLaser += 5f;

            return true;
        }

        return false;

    }

    public bool ActivateDeployableRocket()
    {
        if (deployableTurretWeapon == null)
        {
            deployableTurretWeapon = FindObjectOfType<DeployableTurretWeapon>();
        }

        if (ShipController.control.DeployableRocketAvailable() && checkFuel(ShipController.control.DeployableRocketFuelUsage()))
        {

            deductFuel(ShipController.control.DeployableRocketFuelUsage());

            deployableTurretWeapon.Deploy(SubSystemType.DeployableRocket);

            usageDeployableRocket += 5f;
            return true;
        }

        return false;

    }

    public bool ActivateDeployableRail()
    {
        if (deployableTurretWeapon == null)
        {
            deployableTurretWeapon = FindObjectOfType<DeployableTurretWeapon>();
        }

        if (ShipController.control.DeployableRailAvailable() && checkFuel(ShipController.control.DeployableRailFuelUsage()))
        {

            deductFuel(ShipController.control.DeployableRailFuelUsage());

            deployableTurretWeapon.Deploy(SubSystemType.DeployableRail);

            usageDeployableRailgun += 5f;
            return true;
        }

        return false;
    }

    public bool ActivateDeployableDLA()
    {
        if (deployableTurretWeapon == null)
        {
            deployableTurretWeapon = FindObjectOfType<DeployableTurretWeapon>();
        }

        if (ShipController.control.DeployableDLAAvailable() && checkFuel(ShipController.control.DeployableDLAFuelUsage()))
        {

            deductFuel(ShipController.control.DeployableDLAFuelUsage());

            deployableTurretWeapon.Deploy(SubSystemType.DeployableDLA);

            usageDeployableDLA += 5f;

            return true;
        }

        return false;
    }

    public bool ActivateShotgun()
    {
        if (shotgunWeapon == null)
        {
            shotgunWeapon = FindObjectOfType<ShotgunWeapon>();
        }

        if (ShipController.control.ShotgunAvailable() && checkFuel(ShipController.control.ShotgunFuelUsage()))
        {

            deductFuel(ShipController.control.ShotgunFuelUsage());

            shotgunWeapon.Activate();

            // The shotgun's usage window is half a second, shorter than most abilities.
            usageShotgun += 0.5f;

            return true;
        }

        return false;
    }

    public bool ActivateForwardBeam()
    {
        if (forwardBeamWeapon == null)
        {
            forwardBeamWeapon = FindObjectOfType<ForwardBeamWeapon>();
        }

        if (ShipController.control.ForwardBeamAvailable() && checkFuel(ShipController.control.ForwardBeamFuelUsage()))
        {

            deductFuel(ShipController.control.ForwardBeamFuelUsage());

            forwardBeamWeapon.Activate();

            usageForwardBeam += 1f;

            return true;
        }

        return false;
    }

    public bool ActivateCloak()
    {
        if (cloakWeapon == null)
        {
            cloakWeapon = FindObjectOfType<Cloak>();
        }

        // Here activation also requires a Cloak component to have been found.
        if (ShipController.control.CloakAvailable() && checkFuel(ShipController.control.CloakFuelUsage()) && cloakWeapon != null)
        {
            deductFuel(ShipController.control.CloakFuelUsage());

            cloakWeapon.Activate();
            
            usageCloak += 5f;

            return true;
        }

        return false;
    }

    public bool ActivateTurbo()
    {
        if (turboWeapon == null)
        {
            turboWeapon = FindObjectOfType<Turbo>();
        }

        if (ShipController.control.TurboAvailable() && checkFuel(ShipController.control.TurboFuelUsage()) && turboWeapon != null)
        {

            deductFuel(ShipController.control.TurboFuelUsage());

            turboWeapon.Activate();
            
            usageTurboBoost += 3f;

            return true;
        }

        return false;

    }

    public bool ActivateTeleport()
    {
        if (teleportWeapon == null)
        {
            teleportWeapon = FindObjectOfType<Teleport>();
        }

        // Teleport is refused in boss mode before availability or fuel are checked, and the weapon
        // plays its failure response.
        if(bossMode)
        {
            teleportWeapon.FailTeleport();
            return false;
        }

        if (ShipController.control.TeleportAvailable() && checkFuel(ShipController.control.TeleportFuelUsage()) && teleportWeapon != null && !bossMode)
        {

            deductFuel(ShipController.control.TeleportFuelUsage());

            teleportWeapon.TeleportHome();
            
            usageTeleport += 5f;

            return true;
        }

        return false;

    }

    public bool ActivateMine()
    {
        if (mineWeapon == null)
        {
            mineWeapon = FindObjectOfType<MineWeapon>();
        }

        if (ShipController.control.MineAvailable() && checkFuel(ShipController.control.MineFuelUsage()))
        {

            deductFuel(ShipController.control.MineFuelUsage());

            mineWeapon.Activate();

            usageMines += 5f;

            return true;
        }

        return false;

    }

    public bool ActivateQuantumMine()
    {
        if (quantumMineWeapon == null)
        {
            quantumMineWeapon = FindObjectOfType<QuantumMineWeapon>();
        }

        if (ShipController.control.QuantumMineAvailable() && checkFuel(ShipController.control.QuantumMineFuelUsage()))
        {

            deductFuel(ShipController.control.QuantumMineFuelUsage());

            quantumMineWeapon.Activate();

            usageQuantumMine += 5f;

            return true;
        }

        return false;
    }

    public bool ActivatePointDefense()
    {

        if(pointDefenseWeapon == null)
        {
            pointDefenseWeapon = FindObjectOfType<PointDefenseWeapon>();
        }

        if (ShipController.control.PointDefenseAvailable() && checkFuel(ShipController.control.PointDefenseFuel()))
        {

            deductFuel(ShipController.control.PointDefenseFuel());

            pointDefenseWeapon.Spawn(SetStaticShipObject.shipTransformCache.position - SetStaticShipObject.shipTransformCache.forward);

            usagePointDefense += 3f;

            return true;
        }

        return false;
    }

    public bool ActivateBlackHoleGenerator()
    {

        if (blackHoleGeneratorWeapon == null)
        {
            blackHoleGeneratorWeapon = FindObjectOfType<BlackholeLauncher>();
        }

        if (ShipController.control.BlackHoleAvailable() && checkFuel(ShipController.control.BlackHoleFuelUsage()))
        {

            deductFuel(ShipController.control.BlackHoleFuelUsage());

            blackHoleGeneratorWeapon.Activate();

            usageAbyss += 5f;

            return true;
        }

        return false;
    }

    // Orbs and Bonus Setting

    public void ActivatePowerOrb(float percentageGain)
    {
        // Add fuel and power by the given percentage
        float addValue = ShipController.control.ShipFuel() * percentageGain;
        // Adds percentageGain of maximum fuel, clamped at the tank size, and gives each active
        // drone the same fraction of its Energy in currentEnergy. Example: 0.25 on a 200-unit tank
        // adds 50 fuel.
        if (ShipController.control.gameFuel + addValue > ShipController.control.ShipFuel())
        {
            ShipController.control.gameFuel = ShipController.control.ShipFuel();
        }
        else
        {
            ShipController.control.gameFuel += addValue;
        }


        // do the drones
        for (int i = 0; i < WeaponControl.weaponcontrol.ActiveDrones().Length; i++)
        {

            WeaponControl.weaponcontrol.ActiveDrones()[i].currentEnergy += WeaponControl.weaponcontrol.ActiveDrones()[i].Energy * percentageGain;

        }      
    }

    public void ActivateHullOrb(float percentageGain)
    {
        // Add health by the given percentage
        float addValue = ShipController.control.ShipHealth() * percentageGain;
        // Adds percentageGain of maximum health, clamped at the maximum. Example: 0.2 on 500 max
        // health adds 100.
        if (ShipController.control.gameHealth + addValue > ShipController.control.ShipHealth())
        {
            ShipController.control.gameHealth = ShipController.control.ShipHealth();
        }
        else
        {
            ShipController.control.gameHealth += addValue;
        }
    }

    public void ActivateBoostOrb()
    {
        // Adds one dash charge, up to the ship's maximum, and refreshes the GUI. The usage window
        // is extended even when the charges were already full.
        if(ShipController.control.dashCharges < ShipController.control.ShipDashChargeQuantity())
        {
            ShipController.control.dashCharges++;
            GuiController.report.ReportBoostChargeAvailable(ShipController.control.dashCharges);
        }

        usageBoostOrb += 1.5f;
    }

    public void ActivateReclaimer(float reclaimAmount, float cap)
    {
        // Add reclaim amoutn or cap amount whichever is less, shields forst then fuel, not health
        if (ShipController.control.gameShield + Mathf.Clamp(reclaimAmount, 0f, ShipController.control.ShipShield() * cap) < ShipController.control.ShipShield())
        {
            // The reclaim amount is clamped between zero and cap times each pool's maximum, then
            // added to shield and to fuel separately, each clamped at its maximum. Example: 200
            // max shield, a cap of 0.1 and a reclaim of 35 add 20 shield. Health is not restored.
            ShipController.control.gameShield += Mathf.Clamp(reclaimAmount, 0f, ShipController.control.ShipShield() * cap);
        }
        else
        {
            ShipController.control.gameShield = ShipController.control.ShipShield();
        }

        // Now fuel
        if (ShipController.control.gameFuel + Mathf.Clamp(reclaimAmount, 0f, ShipController.control.ShipFuel() * cap) < ShipController.control.ShipFuel())
        {
            ShipController.control.gameFuel += Mathf.Clamp(reclaimAmount, 0f, ShipController.control.ShipFuel() * cap);
        }
        else
        {
            ShipController.control.gameFuel = ShipController.control.ShipFuel();
        }
    }

    // Bonus functions - Set toggle and run active loop in combat update

    public bool synthesizerActive = false;

    /// <summary>
    /// Continuous bonus: activation only sets the flag and starts the effect. Update calls
    /// RunSynthesizer every frame while the flag stays set.
    /// </summary>
    public void ActivateSynthesizer()
    {
        synthesizerActive = true;
        ShipGraphics.instance.synthesizerEffect.Play();
    }

    public void DeactivateSynthesizer()
    {
        synthesizerActive = false;
        ShipGraphics.instance.synthesizerEffect.Stop();
    }

    public void RunSynthesizer()
    {
        // Needs at least one frame's worth of fuel. Below that, or during story sequences, nothing
        // happens this frame.
        if (  ShipController.control.gameFuel < ShipController.control.SynthesizerFuelUsage() * Time.deltaTime )
            {
            return;                                                                                 // Cut out if no power ignoring the fuel used parameter for activation
        }

        if(StoryController.controller.BusyWithStory())
        {
            return;
        }

        // Heals ShipHealth × SynthesizerRechargeBonus per second at a cost of SynthesizerFuelUsage
        // fuel per second. A frame that would overflow just sets health to full and spends no
        // fuel. Example: 200 max health and a 0.02 bonus heal 4 per second.
        if (  ShipController.control.gameHealth + ShipController.control.ShipHealth() * ShipController.control.SynthesizerRechargeBonus() * Time.deltaTime> ShipController.control.ShipHealth() )
        {
            ShipController.control.gameHealth = ShipController.control.ShipHealth();
        }
        else
        {
            ShipController.control.gameFuel -= ShipController.control.SynthesizerFuelUsage() * Time.deltaTime;    // fuel taken while active, stops when out of fuel
            ShipController.control.gameHealth += ShipController.control.ShipHealth() * ShipController.control.SynthesizerRechargeBonus() * Time.deltaTime;  // Bonus amount * fuel usage base
        }  
    }


    public bool alternatorActive = false;

    public bool overclockActive;

    /// <summary>
    /// Also opens a 4-second JustUsedAlternator window when starting from -1. RunAlternator then
    /// runs every frame until the alternator is deactivated.
    /// </summary>
    public void ActivateAlternator()
    {
        alternatorActive = true;
        ShipGraphics.instance.alternatorEffect.Play();

        usageAlternator += 5f;
    }

    public void DeactivateAlternator()
    {
        alternatorActive = false;
        ShipGraphics.instance.alternatorEffect.Stop();
    }

    public void RunAlternator()
    {
        if (StoryController.controller.BusyWithStory())
        {
            return;
        }

        // Refills ShipFuel × AlternatorRechargeBonus per second at no cost, clamped at the tank
        // size. Drones gain energy at half that relative rate. Example: a 200-unit tank and a 0.05
        // bonus add 10 fuel per second.
        if (ShipController.control.gameFuel + ShipController.control.ShipFuel() * ShipController.control.AlternatorRechargeBonus() * Time.deltaTime > ShipController.control.ShipFuel())
        {
            ShipController.control.gameFuel = ShipController.control.ShipFuel();
        }
        else
        {
            ShipController.control.gameFuel += ShipController.control.ShipFuel() * ShipController.control.AlternatorRechargeBonus() * Time.deltaTime;    // Bonus amount * fuel usage base, no fuel use
        }

        //do the drones

        for (int i = 0; i < WeaponControl.weaponcontrol.ActiveDrones().Length; i++)
        {

            WeaponControl.weaponcontrol.ActiveDrones()[i].currentEnergy += WeaponControl.weaponcontrol.ActiveDrones()[i].Energy * ShipController.control.AlternatorRechargeBonus() * Time.deltaTime / 2;

        }

    }

    public bool ActivateEmergencyRepair()
    {
        if (ShipController.control.RepairAvailable() && checkFuel(ShipController.control.RepairFuelUsage()))
        {

            deductFuel(ShipController.control.RepairFuelUsage());

            ShipGraphics.instance.NanobotRepair.Play();
            ShipGraphics.instance.NanobotRepairSound.Play();

            // Restores RepairValue as a fraction of max health in one step. Example: 0.3 on 500
            // max health adds 150, clamped at the maximum.
            float addValue = ShipController.control.ShipHealth() * ShipController.control.RepairValue();
            if (ShipController.control.gameHealth + addValue > ShipController.control.ShipHealth())
            {
                ShipController.control.gameHealth = ShipController.control.ShipHealth();
            }
            else
            {
                ShipController.control.gameHealth += addValue;
            }

            usageRepair += 3f;

            return true;
        }

        return false;
    }

    public bool ActivateBatteryRecharge()
    {
        if (ShipController.control.BatteryAvailable() && checkFuel(ShipController.control.BatteryFuelUsage()))
        {

            deductFuel(ShipController.control.BatteryFuelUsage());

            ShipGraphics.instance.GeneratorActivate.Play();
            ShipGraphics.instance.GeneratorActivateSound.Play();

            // Restores BatteryValue as a fraction of fuel capacity, clamped at the tank size, and
            // gives each active drone the same fraction of its Energy.
            float addValue = ShipController.control.ShipFuel() * ShipController.control.BatteryValue();
            if (ShipController.control.gameFuel + addValue > ShipController.control.ShipFuel())
            {
                ShipController.control.gameFuel = ShipController.control.ShipFuel();
            }
            else
            {
                ShipController.control.gameFuel += addValue;
            }

            // do the drones

            for (int i = 0; i < WeaponControl.weaponcontrol.ActiveDrones().Length; i++)
            {

                WeaponControl.weaponcontrol.ActiveDrones()[i].currentEnergy += WeaponControl.weaponcontrol.ActiveDrones()[i].Energy * ShipController.control.BatteryValue();

            }

            usageBattery += 3f;

            return true;
        }

        return false;
    }

    public bool ActivateOverclock()
    {
        if (overclockWeapon == null)
        {
            overclockWeapon = FindObjectOfType<Overclock>();
        }

        if (ShipController.control.OverclockAvailable() && checkFuel(ShipController.control.OverclockFuelUsage()) && overclockWeapon != null)
        {
            deductFuel(ShipController.control.OverclockFuelUsage());

            overclockWeapon.Activate();

            usageOverclock += 3f;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the flag for other code to read. The push itself comes from PhaseBoost(direction, rb),
    /// which looks up its component lazily and does nothing when none exists.
    /// </summary>
    public void ActivatePhaseBoost()
    {
        phaseBoost = true;

        usagePhaseBoost += 5f;
    }

    public void DeactivatePhaseBoost()
    {
        phaseBoost = false;
    }

    public void PhaseBoost(Vector3 direction, Rigidbody rb)
    {
        if(phasebooster == null)
        {
            phasebooster = FindObjectOfType<PhaseBoost>();
        }

        if (phasebooster != null)
        {
            phasebooster.Boost(direction, rb);
        }
    }

    public bool ActivateTemporalField()
    {
        if (temporalFieldWeapon == null)
        {
            temporalFieldWeapon = FindObjectOfType<TemporalFieldWeapon>();
        }

        if (ShipController.control.TemporalFieldAvailable() && checkFuel(ShipController.control.TemporalFieldFuelUsage()) && temporalFieldWeapon != null)
        {
            deductFuel(ShipController.control.TemporalFieldFuelUsage());

            temporalFieldWeapon.Activate();

            usageTemporalField += 3f;

            return true;
        }

        return false;
    }

    public bool ActivateTargetAcquisition()
    {
        if (targetAcquisitionWeapon == null)
        {
            targetAcquisitionWeapon = FindObjectOfType<TargetAcquisitionWeapon>();
        }

        if (ShipController.control.TargetAcqusitionAvailable() && checkFuel(ShipController.control.TargetAcquisitionFuelUsage()) && targetAcquisitionWeapon != null)
        {
            deductFuel(ShipController.control.TargetAcquisitionFuelUsage());

            targetAcquisitionWeapon.Activate();

            usageTargetAcquisition += 1f;

            return true;
        }

        return false;
    }

    public bool ActivateRocketBarrage()
    {
        if (rocketBarrageWeapon == null)
        {
            rocketBarrageWeapon = FindObjectOfType<RocketBarrageWeapon>();
        }

        if (ShipController.control.RocketBarrageAvailable() && checkFuel(ShipController.control.RocketBarrageFuelUsage()) && rocketBarrageWeapon != null)
        {
            deductFuel(ShipController.control.RocketBarrageFuelUsage());

            rocketBarrageWeapon.Activate();

            usageRocketBarrage += 1f;

            return true;
        }

        return false;
    }

    public bool ActivateIONStorm()
    {
        if (ionStormWeapon == null)
        {
            ionStormWeapon = FindObjectOfType<IONStormWeapon>();
        }

        if (ShipController.control.IONStormAvailable() && checkFuel(ShipController.control.IONStormFuelUsage()) && ionStormWeapon != null)
        {
            deductFuel(ShipController.control.IONStormFuelUsage());

            ionStormWeapon.Activate();

            usageIONStorm += 3f;

            return true;
        }

        return false;
    }

    // Orb Bonus Timers

    private float GCCounter = 10f;

    /// <summary>
    /// Each orb is ready once its timer exceeds the level's drop time. The matching Dropped method
    /// resets that timer to zero so the wait starts over.
    /// </summary>
    public bool HealthOrbReady()
    {
        if (healthOrbTimer > LevelController.levelcontroller.healthOrbTime)
        {
            return true;
        }

        return false;
    }

    public void HealthOrbDropped()
    {
        healthOrbTimer = 0f;
    }

    public bool PowerOrbReady()
    {
        if (powerOrbTimer > LevelController.levelcontroller.powerOrbTime)
        {
            return true;
        }

        return false;
    }

    public void PowerOrbDropped()
    {
        powerOrbTimer = 0f;
    }

    public bool BoostOrbReady()
    {
        if (boostOrbTimer > LevelController.levelcontroller.boostOrbTime)
        {
            return true;
        }

        return false;
    }

    public void BoostOrbDropped()
    {
        boostOrbTimer = 0f;
    }

    public bool SurgeOrbReady()
    {
        if (surgeOrbTimer > LevelController.levelcontroller.surgeOrbTime)
        {
            return true;
        }

        return false;
    }

    public void SurgeOrbDropped()
    {
        surgeOrbTimer = 0f;
    }
}
