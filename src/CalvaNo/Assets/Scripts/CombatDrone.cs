using UnityEngine;

/// <summary>
///  Drone meant for combat operations
/// </summary>
public class CombatDrone : BaseDrone {

    // Controls drone firing range and when to fire
    [HideInInspector]
    public CombatTurret turret;
    public LayerMask enemyLayer;
    protected CombatDroneState droneState = CombatDroneState.Attacking;

    [Header("Valid States")]
    public bool targetsEnemy = true;
    public bool chaseRetreatingEnemy = true;
    public bool canBeRangeBuffed = true;

    [Header("Idle Stats")]
    public CombatDroneIdleState idleState;
    // How near it has to be to begin attacking 
    public float idleEndDistance;
    // Optional movement distance, if they have an idle state that moves them that distance
    public float optionalIdlePositionDistance;

    // Firing Control
    [Header("Firing Control")]
    // Timer that controls when the drones can fire
    private float firingTimer = 0;
    public bool checkTargetBeforeFire;
    // FiringRange determines the spot at which the ship will look at nearby enemies as well
    public float firingRange;
    public float firingRangeOriginal;
    // Target Lock determines the allowable rotation between the firing position and enemy location for each axis
    public float targetKillCooldown = 0.15f;
    private float targetKillTimer;
    public float firingRotationDelta = 2f;
    public float firingEpsilon = 0.5f;
    public bool controlsOwnFiring;

    // Firing Location Controller
    // Can specify multiple firing points using an array
    public Transform[] firingPoints;

    //Effect point where a layer of particles before the firing point should launch
    public Transform[] firingEffectPoints;
    protected int firingPointIndex;
    // This indepdent of the firing points
    [Tooltip("This indepdent of the firing points")]
    public float[] firingTimes;
    private int firingTimerIndex;

    private float firingCooldown;
    public float firingEnergyCost;

    // Rotating the displayed gameobject independently of how much other rotating the vehicle is doing
    [Header("Independent Body Rotation")]
    public Transform rotationTransform;

    // Firing Positions
    [Header("Firing Position")]
    public bool staysBetweenEnemyPlayer;
    public Transform[] stayNear;
    public float attackingEndDistance;
    public bool rotateFiringArm;
    public Transform[] firingArm;
    private bool isAttacking = false;

    // Firing Effects, if the weapon has any sort of muzzle flash.
    public bool projectilesFiredForward;
    public string muzzleEffectTag;
    public bool forceEmitType;
    protected EffectsItem muzzleEffect;
    public string firingEffectParticleTag;
    protected EffectsItem firingEffect;


    public AudioSource firingSound;
    public AudioClip[] firingSoundClips;
    [Range(0, 1)]
    public float volumeRangeMin;
    [Range(0, 1)]
    public float volumeRangeMax;
    [Range(0, 1)]
    public float pitchRangeMin;
    [Range(0, 1)]
    public float pitchRangeMax;

    // Enemy type movement allowances
    [Header("Strafing")]
    public bool canStrafe;

    public bool strafeRelativeToEnemy;
    public float strafingForce = 500f;
    private bool leftstrafe = true;
    public float randomDirectionChangeChance = 0.025f;

    // Parent drone for central behavior
    private Transform parent;
    // Determines if spin should occur or not
    private bool usesTargetAcquisition;
    private bool processChangeState;

    private Vector3 working;
    private bool inRange;
    private bool isFacing;
    public int processFrameCount = 10;
    // Running State enables the drone to move near its ship when surrounded. This is likely a good for states where the drone will have to retool/recharge, and cannot act offensively while it does
    [Header("Running State")]
    public bool runsWhenSurrounded;
    public int runEnemyQuantity;
    public float runEnemySphereSize;
    public float runEndDistance;

    private Vector3 runLocation = Vector3.zero;

    private int processFrameCounter;
    private Collider[] enemyCols;
    protected float bonusRange = 1;
    protected float bonusDamage = 1;
    protected float bonusCooldown = 1;
    protected float bonusSpeed = 1;
    private BaseProjectile bep;


    /// <summary>
    /// Sets the turret that is controlling this drone's staging area
    /// </summary>
    /// <param name="combatTurret">Combat turret.</param>
    internal void SetTargettingTurret(CombatTurret combatTurret) {
        turret = combatTurret;
    }

    public virtual void Start() {
        base.Start();
        // The timer is set to 0 as a default, the firing range is the determined maximum range from the turret itself
        firingTimer = 0;
        droneState = CombatDroneState.Attacking;
        firingRangeOriginal = firingRange;
        if (transform.parent != null) {
            parent = transform.root;
        }
        muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        firingEffect = EffectsController.effectscontroller.GetParticleByID(firingEffectParticleTag);
        SetBonusValues();
    }

    protected void SetBonusValues() {

        switch ((BasicWeaponType)turret.basicWeaponType) {
            case BasicWeaponType.PulseLaser:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.PulseLaserDamageIncrease);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.PulseLaserRangeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.BanditCooldown);
                break;
            case BasicWeaponType.IonBeam:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.LancerDamage);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.LancerRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.LancerCooldown);
                break;
            case BasicWeaponType.MassAcc:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MassAccDamageIncrease);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.MassAccRangeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.GunslingerCooldown);
                break;
            case BasicWeaponType.Missile:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MarauderDamage);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.MarauderRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.MarauderCooldown);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.Plasma:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.WidowmakerDamage);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.WidowmakerRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.WidowmakerCooldown);
                break;
            case BasicWeaponType.Railgun:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.RailgunDamage);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.LongshotCooldown);
                break;
            case BasicWeaponType.DeployablePulseLaser:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserDamage);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserCooldownSpeed);
                break;
            case BasicWeaponType.Sabot:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.HammerDamage);
                bonusDamage += ShipController.control.MassBonusDamage();
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.HammerCooldown);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.HammerRange);
                break;
            case BasicWeaponType.Torpedo:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.QuantumTorpedoDamage);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.TrebuchetCooldown);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.RocketBarrage:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.HellfireMissileDamage);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.EMP:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.EMPStunTimeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.PulsarCooldown);
                break;
            case BasicWeaponType.Vulkan:
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.KeeperRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.KeeperCooldown);
                bonusSpeed = LootboxController.instance.GetBonusValue(LootboxBonusType.KeeperMoveSpeed);
                break;
            case BasicWeaponType.Lightning:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.TitanDamage);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.TitanRange);
                break;
            case BasicWeaponType.Autocannon:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.SheepdownDamageIncrease);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.SheepdownCooldown);
                break;
            case BasicWeaponType.Artillery:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MartyrDamage);
                bonusRange = LootboxController.instance.GetBonusValue(LootboxBonusType.MartyrSlowdown);
                bonusSpeed = LootboxController.instance.GetBonusValue(LootboxBonusType.MartyrMoveSpeed);
                break;
        }
        bonusCooldown += ShipController.control.DroneFireRateBonus();
        if (turret != null) {
            turret.bonusRange = bonusRange;
        }
        if (GetComponentInParent<DroneMovement>() != null) {
            GetComponentInParent<DroneMovement>().speed *= bonusSpeed;
        }
        if(ShipController.control.CurrentSubSystemLevel(SubSystemType.TargetAcquisition) <3) {
            usesTargetAcquisition = false;
        }
    }

    public float GetBonusDamage() {
        return bonusDamage;
    }

    public float GetBonusRange() {
        return bonusRange;
    }
    public float GetCooldownBonus() {
        return bonusCooldown;
    }

    public virtual void CheckDroneBuff() {
        if (canBeRangeBuffed) {
            if (firingRange != bonusRange * firingRangeOriginal * CombatController.combatcontroller.DroneRangeBonus()) {
                firingRange = bonusRange * firingRangeOriginal * CombatController.combatcontroller.DroneRangeBonus();
            }
        }
    }

    public virtual void Update() {
        // Required for drone functionality and pathfinding
        base.Update();
        CheckDroneBuff();
        if (droneState != CombatDroneState.DroneControlled && !unitTooFarFromShip && !powerEmpty) {
            if (turret.curTarget != null) {
                // Process for attacking state
                // Ai Agent should prioritize attacking enemies, and not moving the ship
                aiAgent.targettingPlayer = false;
                targetKillTimer = targetKillCooldown;
                // Firing controls only happen when the drone is in its attacking state
                isAttacking = true;
                // Target the position of the anchoring turret, which in turn is the current enemy
                aiAgent.target.position = turret.curTarget.transform.position;
                aiAgent.endReachedDistance = firingRange - 1;
                // When state changed, set the parameters for the enemy going forward
                if (!processChangeState) {
                    processChangeState = false;
                    switch (droneState) {
                        case CombatDroneState.Attacking:
                            aiAgent.endReachedDistance = attackingEndDistance;
                            break;
                        case CombatDroneState.Running:
                            break;
                        case CombatDroneState.Recharging:
                            break;
                    }
                }
                ProcessStateChange();
                if (droneState == CombatDroneState.Attacking) {
                    isFacing = false;
                    // Rotate towards the correct position
                    if (Vector3.Distance(transformcache.position, turret.curTarget.transformCache.position) < firingRange) {
                        RotateTowardsTarget();
                        inRange = true;
                    } else {
                        RotateTowardsFacing();
                        inRange = false;
                    }
                    if (staysBetweenEnemyPlayer) {
                        working = SetStaticShipObject.shipTransformCache.position-turret.curTarget.transformCache.position;
                        working = working.normalized * (firingRange - 1);
                        // target is ABOUT to be in range, setup the pathfinding to get there
                        aiAgent.target.position = working;
                    } else {
                        if (!inRange) {
                            aiAgent.endReachedDistance = firingRange - 1;
                        } else {
                            // Strafing is available for a small subset of predictive behaviors
                            if (canStrafe && isFacing) {

                                if (randomDirectionChangeChance > Random.value) {
                                    leftstrafe = !leftstrafe;
                                }
                                if (!strafeRelativeToEnemy) {
                                    if (leftstrafe) {
                                        aiAgent.StrafeInDirection(-transformcache.right, strafingForce);
                                    } else {
                                        aiAgent.StrafeInDirection(transformcache.right, strafingForce);
                                    }
                                } else {
                                    if (leftstrafe) {
                                        aiAgent.StrafeInDirection((Vector3.Cross((turret.curTarget.transformCache.position - transformcache.position).normalized, Vector3.up)), strafingForce);
                                    } else {
                                        aiAgent.StrafeInDirection((-Vector3.Cross((turret.curTarget.transformCache.position - transformcache.position).normalized, Vector3.up)), strafingForce);
                                    }
                                }
                            }
                        }
                    }
                    if (inRange) {
                        // once in range of its target, the enemy can begin its firing process
                        IncrementTimer();
                        // Optional to make the firing arm rotate with enemy
                        if (firingArm != null && isFacing) {
                            for (int i = 0; i < firingArm.Length; i++) {
                                firingArm[i].LookAt(turret.curTarget.transformCache.position, Vector3.up);
                            }
                        }
                        // Calls fire projectile if timer is reset
                        if (!controlsOwnFiring) {
                            if (ReadyToFire()) {
                                FireProjectile();
                            }
                        }
                    }
                    // This section is meant for running behaviors that are separated from the main AI, or essentially a 'sub-state'
                } else if (droneState == CombatDroneState.Running) {
                    RotateTowardsFacing();
                    aiAgent.endReachedDistance = 1;
                    aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;
                }
            } else {
                if (targetKillTimer > 0) {
                    targetKillTimer -= Time.deltaTime;
                    return;
                }
                aiAgent.endReachedDistance = idleEndDistance;
                aiAgent.targettingPlayer = true;
                isAttacking = false;
                processChangeState = true;
                RotateTowardsFacing();
                switch (idleState) {
                    case CombatDroneIdleState.IdlePosition:
                        aiAgent.target.position = droneIdlePosition.position;
                        break;
                    case CombatDroneIdleState.InFrontOfShip:
                        aiAgent.target.position = SetStaticShipObject.shipTransformCache.position + SetStaticShipObject.shipTransformCache.forward * optionalIdlePositionDistance;
                        break;
                    case CombatDroneIdleState.TrailBehindShip:
                        aiAgent.target.position = SetStaticShipObject.shipTransformCache.position - SetStaticShipObject.shipTransformCache.forward * optionalIdlePositionDistance;
                        break;
                    default:
                        aiAgent.target.position = droneIdlePosition.position;
                        break;
                }

            }
        } else if (droneState != CombatDroneState.DroneControlled) {

            if (unitTooFarFromShip || powerEmpty) {
                if (!powerEmpty) {
                    aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;
                }
                aiAgent.targettingPlayer = true;
                aiAgent.endReachedDistance = idleEndDistance;
                isAttacking = false;
                RotateTowardsFacing();
                processChangeState = true;
            }
        }
    }

    /// <summary>
    ///  This is meant to check to see if the drone needs to change states
    /// </summary>
    private void ProcessStateChange() {
        processFrameCounter++;
        if (processFrameCounter < processFrameCount) {
            return;
        }
        processFrameCounter = 0;
        switch (droneState) {
            case CombatDroneState.DroneControlled:
                break;
            case CombatDroneState.Attacking:
                break;
            case CombatDroneState.Running:
                // Once the enemy has run, AND is not surrounded currently, begin seeing where the enemy is - just continue the attack process
                if (Vector3.Distance(transformcache.position, runLocation) > runEndDistance) {
                    droneState = CombatDroneState.Attacking;
                    processChangeState = true;
                }
                break;
            case CombatDroneState.Recharging:
                break;
            default:
                break;
        }
        if (droneState != CombatDroneState.Attacking) {
            return;
        }
        if (runsWhenSurrounded) {
            // Check all enemies within a sphere to see if it needs to run from the player based on numbers, the overlap Sphere fires every half second just to optimize some
            enemyCols = Physics.OverlapSphere(transformcache.position, runEnemySphereSize, enemyLayer);
            if (enemyCols.Length > runEnemyQuantity) {
                droneState = CombatDroneState.Running;
                processChangeState = true;

            }
        }

    }

    /// <summary>
    /// This method determines when the firing timer has been reached and a shot should be generated and with which firing point to begin from
    /// </summary>
    protected void FireProjectile() {
        if (turret.useCustomPool) {
            bep = UbhSingletonMonoBehavior<PoolManager>.instance.Get(turret.projectilePrefab, true).GetComponent<BaseProjectile>();
        } else {
            bep = ProjectilePool.pool.GetProjectile(turret.weaponType);
        }
        if (bep != null) {
            if (checkTargetBeforeFire) {
                turret.ForceRefreshTarget();
            }
            bep.SetBonus(bonusDamage, bonusRange * CombatController.combatcontroller.DroneRangeBonus());
            bep.Fire(turret.curTarget.transformCache.position, firingPoints[firingPointIndex].position, firingPoints[firingPointIndex].rotation);
            if (muzzleEffect) {
                if (forceEmitType) {
                    muzzleEffect.Emit(firingEffectPoints[firingPointIndex].position, firingEffectPoints[firingPointIndex].forward, 1, true);
                } else {
                    muzzleEffect.EmitFromTransform(firingEffectPoints[firingPointIndex], 1);
                }

            }
            if (firingEffect != null) {
                firingEffect.EmitFromPointLookAtTransform(firingPoints[firingPointIndex].position, turret.curTarget.transformCache, 1);
            }
            incrementFiringPoint();
            incrementFiringTimer();
            if (firingSound != null) {
                firingSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                firingSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                firingSound.clip = firingSoundClips[Random.Range(0, firingSoundClips.Length)];
                firingSound.Play();
            }
        }
    }

    private Quaternion rotationTarget;
    /// <summary>
    /// This Method cna be independent of "rotate towards" its destination for fine rotation control while another behavior is moving the ship itself 
    /// </summary>
    private void RotateTowardsTarget() {
        rotationTarget = RotationTarget();
        if (Quaternion.Angle(rotationTransform.rotation, rotationTarget) > firingEpsilon && CombatController.combatcontroller.CanEnemyTrack()) {
            rotationTransform.rotation = Quaternion.RotateTowards(rotationTransform.rotation, rotationTarget, firingRotationDelta * Time.deltaTime);
        } else {
            isFacing = true;
        }
    }

    protected Quaternion RotationTarget() {
        Vector3 _direction;
        _direction = (turret.curTarget.transformCache.position - transformcache.position);
        _direction.y = 0;
        return Quaternion.LookRotation(_direction);
    }


    /// <summary>
    /// Probably can be the default Rotate towards but is used a separate one
    /// </summary>
    private void RotateTowardsFacing() {
        if (parent != null) {
            rotationTarget = parent.rotation;
        } else {
            rotationTarget = transformcache.rotation;
        }
        if (Quaternion.Angle(rotationTransform.rotation, rotationTarget) > firingEpsilon && CombatController.combatcontroller.CanEnemyTrack()) {
            rotationTransform.rotation = Quaternion.RotateTowards(rotationTransform.rotation, rotationTarget, firingRotationDelta * Time.deltaTime);
        }
    }

    protected void incrementFiringTimer() {
        if ((firingPoints.Length - 1) > firingPointIndex) {
            firingPointIndex++;
        } else {
            firingPointIndex = 0;
        }
        currentEnergy -= (firingEnergyCost/ShipController.control.DronePowerUsageReduction());
    }
    protected void incrementFiringPoint() {
        if ((firingTimes.Length - 1) > firingTimerIndex) {
            firingTimerIndex++;
        } else {
            firingTimerIndex = 0;
        }
        firingTimer = firingTimes[firingTimerIndex] / bonusCooldown;
    }

    /// <summary>
    /// Increments the firing timer and resets if it has reached 0
    /// </summary>
    protected void IncrementTimer() {
        // Use targetting timer? 
        if (usesTargetAcquisition) {
            firingTimer -= Time.deltaTime * CombatController.combatcontroller.targetAcquisitionAmount;
        } else {
            firingTimer -= Time.deltaTime;
        }
    }

    protected bool ReadyToFire() {
        return (isFacing && firingTimer <= 0 && CombatController.combatcontroller.CanPlayerFire());
    }

    public bool Attacking() {
        return isAttacking;
    }

    /// <summary>
    /// Idle state occurs while the player is not attacking anything AND the player is not under the effects of any controlled behaviors
    /// </summary>
    /// <returns><c>true</c>, if idle was ised, <c>false</c> otherwise.</returns>
    public override bool IsIdle() {
        if (!unitTooFarFromShip && !powerEmpty && turret.curTarget == null) {
            return true;
        }
        return false;
    }

}
