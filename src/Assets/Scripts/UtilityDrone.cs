/*
 * A support drone that either orbits the player ship, shooting pooled projectiles at it to restore
 * hull or fuel, or idles near other busy drones. Start preloads projectiles and looks up the fire
 * effect by tag. It also folds lootbox and shop multipliers into damage, cooldown and movement
 * speed, and registers range and seek boosts with CombatController; OnDisable subtracts them
 * again. Each Update, CheckPlayer or CheckDrones picks a state. That state then sets the path
 * agent's target and stopping distance, and the heal and recharge states fire when cooldown,
 * energy, range and angle allow.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilityDrone : BaseDrone {
    [Header("Utility drone bits")]
    public bool isShipSupportDrone;
    public bool isDroneSupportDrone;

    // ~ ~ ~ SHIP SUPPORT ~ ~ ~
    [Header("Ship Support")]
    public bool isHullSupport;
    public bool isPowerSupport;

    public float orbitDistance;
    public float orbitSpeed;
    /// <summary>
    /// Checked once per frame. At 0.001 and 60 fps, that averages about one reversal every 17
    /// seconds.
    /// </summary>
    public float orbitDirectionChangeChance = 0.001f; // Meh chance that the drone will change which way it is orbiting. 
    private float normalStoppingDistance;

    public float rangeBoost;
    public float seekBoost;
    // ~ ~ ~ FIRE CONTROL ~ ~ ~

    [Header("Fire control")]
    private UtilityState state = UtilityState.Idle;
    public float timeBetweenProjectiles;

    public Transform firePosition;

    public Transform effectPosition; // This is so the particle effect looks better in game but isnt actually where the source is.

    public string fireEffectTag;
    private EffectsItem fireEffect; // This is whats used to play the effect emit. It will grab the effect item from the effectControler and used where we can extract information from it

    public float fireAngle;
    public float fireRange;
    private float fireRangeOriginal;

    public GameObject projectilePrefab;
    public int projectileCount;

    /// <summary>
    /// Seconds left before the next shot. It ticks down only in the orbit, heal and recharge
    /// states, and firing is allowed once it reaches zero or below.
    /// </summary>
    private float firingCooldown;
    public float fireEnergyCost;

    [Header("Sound Effect Settings")]
    public AudioSource soundFX;  // Constantly looping sound this drone will emit
    public AudioSource soundFXPickup; // short sound effect for when drones pick up a fragment
    [Range(0, 1)]
    public float volumeRangeMin;
    [Range(0, 1)]
    public float volumeRangeMax;
    [Range(0, 1)]
    public float pitchRangeMin;
    [Range(0, 1)]
    public float pitchRangeMax;
    // ~ ~ ~ DRONE SUPPORT ~ ~ ~
    [Header("Drone Support")]
    public bool canBeIdleDrone = true;

    private List<CombatDrone> otherDrones = new List<CombatDrone>();

    private Vector3 otherDronesAveragePosition;

    private Vector3 directionToTarget;

    private Vector3 meanVector;
    private float distanceToTarget;

    private float bonusDamage;
    private float bonusRange;
    private float bonusCooldown;
    private float bonusSpeed;
    private BaseProjectile projectile;

    void Start () {
        base.Start();
        fireRangeOriginal = fireRange;

        // Fills the pool up front, so the Get call when firing has instances ready.
        if (projectilePrefab != null && projectileCount>0) {
            PoolManager.instance.AddPreloadObject(projectilePrefab, projectileCount);
        }

        if (fireEffectTag != string.Empty) {
            // The effect lookup matches tags case-insensitively and yields null when no effect has
            // the tag.
            fireEffect = EffectsController.effectscontroller.GetParticleByID(fireEffectTag);
        }

        SetBonusValues();
        // Only registered when both boosts are non-zero. OnDisable repeats the same condition and
        // formula when removing them.
        if (rangeBoost != 0 && seekBoost != 0) {
            CombatController.combatcontroller.SetDroneBonusValues(rangeBoost * LootboxController.instance.GetBonusValue(LootboxBonusType.PhantomRangeBoost), seekBoost * LootboxController.instance.GetBonusValue(LootboxBonusType.PhantomSeekBoost));
        }
    }
    private void OnDisable() {
        // Remove values but only if values exist
        if (rangeBoost != 0 && seekBoost != 0) {
            CombatController.combatcontroller.RemoveDroneBonusValues(rangeBoost * LootboxController.instance.GetBonusValue(LootboxBonusType.PhantomRangeBoost), seekBoost * LootboxController.instance.GetBonusValue(LootboxBonusType.PhantomSeekBoost));
        }
        Destroy();
    }

    protected void SetBonusValues() {
        // All multipliers start at 1, meaning no change. If both support flags are set, the power
        // values overwrite the hull values because they are assigned second.
        bonusDamage = 1;
        bonusRange = 1;
        bonusCooldown = 1;
        bonusSpeed = 1;
        if (isHullSupport) {
            bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.GuardianHealAmount);
            bonusSpeed = LootboxController.instance.GetBonusValue(LootboxBonusType.GuardianMoveSpeed);
            bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.GuardianCooldown);
        }
        if (isPowerSupport) {
            bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.PreserverRechargeAmount);
            bonusSpeed = LootboxController.instance.GetBonusValue(LootboxBonusType.PreserverMoveSpeed);
            bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.PreserverCooldown);
        }

        // Drone cooldown boost from shop
        bonusCooldown += ShipController.control.DroneFireRateBonus();

        // Multiplies the parent movement speed in place, so each call compounds; here it runs
        // once, from Start.
        if (GetComponentInParent<DroneMovement>() != null) {
            GetComponentInParent<DroneMovement>().speed *= bonusSpeed;
        }
    }
    // Update is called once per frame
    void Update() {
        base.Update();
        if (isShipSupportDrone) {
            CheckPlayer();
        }
        if (isDroneSupportDrone) {
            CheckDrones();
        }
        // Normal behaviour needs the drone to be near the ship, not recharging and not out of
        // power. Otherwise it heads straight back to the ship with a stopping distance of 1.
        if (unitTooFarFromShip == false && isRecharging == false && powerEmpty == false) {
            if (state == UtilityState.Idle) {
                aiAgent.target.position = droneIdlePosition.position;
                aiAgent.endReachedDistance = 1;
            } else if (state == UtilityState.ChillWithOtherDrones) {
                GetOtherDronesAveragePosition();
                aiAgent.target.position = otherDronesAveragePosition;
                aiAgent.endReachedDistance = 2;
            } else if (state == UtilityState.OrbitShip || state == UtilityState.HealPlayer || state == UtilityState.RechargePlayer) {
                if (firingCooldown > 0)
                    firingCooldown -= Time.deltaTime;

                aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;
                aiAgent.endReachedDistance = orbitDistance;
                // Random.value lies in [0,1], so this is true with probability
                // orbitDirectionChangeChance each frame.
                if (orbitDirectionChangeChance > Random.value) {
                    // reverse speed values
                    orbitSpeed *= -1;
                }
                // Sidestepping to the right (or left when the speed is negative) while the agent
                // holds orbitDistance from the ship produces the orbit.
                aiAgent.StrafeInDirection(transformcache.right, orbitSpeed);

                if (state == UtilityState.HealPlayer || state == UtilityState.RechargePlayer) {
                    if (firingCooldown <= 0 && currentEnergy >= fireEnergyCost) {
                        distanceToTarget = Vector3.Distance(SetStaticShipObject.shipTransformCache.position, firePosition.position);
                        // The effective range is fireRange × bonusRange × the combat range bonus.
                        // For example, 10 × 1 × 1.2 gives 12 units.
                        if (distanceToTarget <= fireRange * bonusRange * CombatController.combatcontroller.DroneRangeBonus()) {
                            // The ship must lie within fireAngle degrees of the muzzle's forward
                            // direction.
                            if (Vector3.Angle(firePosition.forward, SetStaticShipObject.shipTransformCache.position - firePosition.position) <= fireAngle) {
                                // Fire projectile
                                projectile = PoolManager.instance.Get(projectilePrefab, true).GetComponent<BaseProjectile>();
                                if (projectile != null) {
                                    projectile.SetBonus(bonusDamage, bonusRange * CombatController.combatcontroller.DroneRangeBonus());
                                    projectile.Fire(SetStaticShipObject.shipTransformCache.position, firePosition.position, Quaternion.Euler(firePosition.forward));
                                
                                    // Dividing by the cooldown multiplier shortens the wait as the
                                    // bonus grows.
                                    firingCooldown = timeBetweenProjectiles / bonusCooldown;
                                    fireEffect.Emit(effectPosition.position, effectPosition.forward, 1, true);
                                }
                            }
                        }
                    }
                }
            }

        } else {
            aiAgent.endReachedDistance = 1;
            aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;
        }
    }

    enum UtilityState {
        OrbitShip,
        ChillWithOtherDrones,
        HealPlayer,
        RechargePlayer,
        Idle
    }


    /// <summary>
    /// The hull check picks healing while current health is below ShipHealth(). If both support
    /// flags are set, the fuel check runs last and decides the state.
    /// </summary>
    private void CheckPlayer() {
        if (isHullSupport) {
            if (ShipController.control.gameHealth < ShipController.control.ShipHealth()) {
                state = UtilityState.HealPlayer;
            } else {
                state = UtilityState.OrbitShip;
            }
        }
        if (isPowerSupport) {
            if (ShipController.control.gameFuel < ShipController.control.ShipFuel()) {
                state = UtilityState.RechargePlayer;
            } else {
                state = UtilityState.OrbitShip;
            }
        }
    }

    /// <summary>
    /// Starts from Idle and switches to ChillWithOtherDrones if any other active drone reports
    /// itself busy. When both support roles are set, this runs after CheckPlayer and overrides it.
    /// </summary>
    private void CheckDrones() {
        state = UtilityState.Idle;
        for (int i = 0; i < WeaponControl.weaponcontrol.activeDrones.Length; i++) {
            // Drone slot isnt empty
            if (!WeaponControl.weaponcontrol.activeDrones[i].IsIdle() && WeaponControl.weaponcontrol.activeDrones[i] != this) {
                state = UtilityState.ChillWithOtherDrones;
            }
        }
    }

    /// <summary>
    /// Reports idle only in the two non-support states, and only when canBeIdleDrone allows it.
    /// Other utility drones use this to decide whether this one counts as busy.
    /// </summary>
    public override bool IsIdle() {
        if (state == UtilityState.Idle || state == UtilityState.ChillWithOtherDrones) {
            if (canBeIdleDrone) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Averages the positions of the other busy drones. For example, busy drones at (2,0,0) and
    /// (4,0,0) give (3,0,0).
    /// </summary>
    public void GetOtherDronesAveragePosition () {
        meanVector = Vector3.zero;
        int tally = 0;
        for (int i = 0; i < WeaponControl.weaponcontrol.activeDrones.Length; i++) {
            // Drone slot isnt empty
            if (!WeaponControl.weaponcontrol.activeDrones[i].IsIdle() && WeaponControl.weaponcontrol.activeDrones[i] != this) {
                if (WeaponControl.weaponcontrol.activeDrones[i].transformcache != null)
                    meanVector += WeaponControl.weaponcontrol.activeDrones[i].transformcache.position;
                tally++;
            }
        }

        // A zero sum, as when no other drone is busy, falls back to the idle position instead of
        // dividing by zero.
        if (meanVector == Vector3.zero) {
            otherDronesAveragePosition = droneIdlePosition.position;
        } else {
            otherDronesAveragePosition = meanVector / tally;
        }
    }
}
