/*
 * Abstract turret behaviour that registers itself with WeaponControl, loads lootbox and ship
 * bonuses into multiplier fields, and runs a shared per-frame cycle. Each frame Update counts the
 * cooldown down and drops the current target once it is gone, dead, out of range, blocked or
 * otherwise unusable. Subclasses then call ReadyToFire, fire, and call ResetCoolDown to spend fuel
 * and restart the timer. Targets arrive through the abstract Target method, and ClearTarget or
 * RefreshTarget release them. In most release cases the enemy's turretTargetting is incremented
 * and this turret's turretDamage is added back to it.
 */
using UnityEngine;

public abstract class BaseWeapon : MonoBehaviour
{
	[HideInInspector]
	public BaseEnemy curTarget;
	/// <summary>
	/// When set, ReadyToFire returns false while CombatController reports FireControlled, so this
	/// weapon holds fire under fire control.
	/// </summary>
	public bool firegroup;
	/// <summary>
	/// Static turrets fire without fuel: ReadyToFire skips the fuel test, ResetCoolDown deducts
	/// nothing, and Update keeps the target while the ship is stunned.
	/// </summary>
	public bool isStaticTurret;
    [Header("Firing Stats")]
	public float coolDown;
	/// <summary>
	/// Maximum engagement distance; the shown subclasses multiply it by ti at start.
	/// </summary>
	public float range;
	/// <summary>
	/// Upper bound of the random extra seconds ResetCoolDown adds to each cooldown.
	/// </summary>
	public float randomCooldownRange;
	/// <summary>
	/// Fuel per shot before division by ShipController's TurretPowerUsageDeduction.
	/// </summary>
	public float fuelUsage;
	public int projectileCount;

	float targetAge;
	public int ProjectileCount { get { return projectileCount; } }
	public float Range { get { return range; } }
	public float TargetAge { get { return targetAge; } }
	public bool Busy { get { return busy; } }
    /// <summary>
    /// Set true by the shown Target implementations and cleared whenever the target is dropped.
    /// </summary>
    public bool busy;
    /// <summary>
    /// Seconds until the next shot; Update clamps it at zero and ReadyToFire fires only when it
    /// equals zero exactly.
    /// </summary>
    protected float timeToNextFire;

    
	[HideInInspector]
	public Transform cacheTransform;
	
	//vector to aim for;
	protected Vector3 vecTarget;

    [Header("Weapon Properties")]
    public BasicWeaponType basicWeaponType;
    public WeaponType weaponType;
    public bool useCustomPool;
    public GameObject projectilePrefab;
    public float turretDamage;
    public bool ignoreShipCollider;


    //bonus vars:
    protected float ti = 1f, bonusDamage = 1f, bonusCooldown = 1f, bonusPowerUsage = 1f;
    /// <summary>
    /// When true, Update validates the target every frame instead of only once the cooldown has
    /// reached zero.
    /// </summary>
    protected bool continuousFire;
    /// <summary>
    /// Set for Missile, Torpedo, RocketBarrage, Bombardment and Antimatter; makes the cooldown also
    /// scale with CombatController's targetAcquisitionAmount.
    /// </summary>
    private bool usesTargetAcquisition;
    /// <summary>
    /// Recomputed each Update; when true the target is released at the end of that frame.
    /// </summary>
    private bool noLongerAttack;

#region set-up
	/// <summary>
	/// Registration and bonus loading happen here, so a subclass Start must call base.Start before
	/// applying ti, bonusPowerUsage or bonusCooldown.
	/// </summary>
	protected virtual void Start ()
	{
		WeaponControl.weaponcontrol.AddWeapon(this);
		cacheTransform = transform;
        SetBonusValues();
	}

    /// <summary>
    /// Each case overwrites only the multipliers its weapon type has bonuses for; anything not
    /// assigned keeps its current value, which is 1 on the first call. IonBeam, Lightning and Ice
    /// add the ship's EnergyBonusDamage on top of the lootbox value, and Vulkan's damage is 1 plus
    /// MassBonusDamage.
    /// </summary>
    protected void SetBonusValues()
    {
        switch (basicWeaponType)
        {
            case BasicWeaponType.PulseLaser:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.PulseLaserDamageIncrease);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.PulseLaserRangeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.PulseLaserReloadSpeedIncrease);
                break;
            case BasicWeaponType.IonBeam:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.IonBeamDamage);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.IonBeamPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.IonBeamCooldownSpeed);
                break;
            case BasicWeaponType.MassAcc:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MassAccDamageIncrease);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.MassAccRangeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.MassAccReloadSpeedIncrease);
                break;
            case BasicWeaponType.Missile:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MissileDamageIncrease);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.MissileRangeIncrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.MissileReloadSpeed);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.Plasma:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.PlasmaCasterDamage);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.PlasmaCasterRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.PlasmaCasterReloadSpeed);
                break;
            case BasicWeaponType.Railgun:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.RailgunDamage);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.RailgunPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.RailgunReloadSpeed);
                break;
            case BasicWeaponType.DeployablePulseLaser:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserDamage);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserCooldownSpeed);
                break;
            case BasicWeaponType.Sabot:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.SabotSplashDamage);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.SabotRange);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.SabotCooldown);
                break;
            case BasicWeaponType.Torpedo:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.QuantumTorpedoDamage);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.QuantumTorpedoCooldown);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.RocketBarrage:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.HellfireMissileDamage);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.EMP:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.EMPStunTimeIncrease);
                break;
            case BasicWeaponType.Vulkan:
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.VulkanRangeIncrease);
                bonusDamage = (1 + ShipController.control.MassBonusDamage());
                break;
            case BasicWeaponType.Lightning:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.DistributedLightningArrayMultiplier);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.DistributedLightningArrayRange);
                break;
            case BasicWeaponType.Ice:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.ThermalLanceDamage);
                bonusDamage += ShipController.control.EnergyBonusDamage();
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.ThermalLancePowerUsageDecrease);
                break;
            case BasicWeaponType.Artillery:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.TemporalArtilleryDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.TemporalArtilleryPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.TemporalArtilleryCooldown);
                break;
            case BasicWeaponType.Railswarm:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.RailswarmDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.RailswarmPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.RailswarmCooldown);
                break;
            case BasicWeaponType.Bombardment:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.QuantumBombardmentDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.QuantumBombardmentPowerUsageDecrease);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.Orb:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.OrbLauncherDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.OrbLauncherPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.OrbLauncherCooldown);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.OrbLauncherFireRange);
                break;
            case BasicWeaponType.Antimatter:
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.AntimatterTorpedoPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.AntimatterTorpedoCooldown);
                usesTargetAcquisition = true;
                break;
            case BasicWeaponType.Autocannon:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.AutocannonDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.AutocannonPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.AutocannonCooldown);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.AutocannonSplashRange);
                break;
            case BasicWeaponType.Flame:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.FlamerDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.FlamerPowerUsageDecrease);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.FlamerRange);
                break;
            case BasicWeaponType.Mine:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.MinelayerDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.MinelayerPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.MinelayerCooldown);
                ti = LootboxController.instance.GetBonusValue(LootboxBonusType.MinelayerRange);
                break;
            case BasicWeaponType.Bleeder:
                bonusDamage = LootboxController.instance.GetBonusValue(LootboxBonusType.BleederDamage);
                bonusPowerUsage = LootboxController.instance.GetBonusValue(LootboxBonusType.BleederPowerUsageDecrease);
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.BleederCooldown);
                break;
            case BasicWeaponType.Reclaimer:
                bonusCooldown = LootboxController.instance.GetBonusValue(LootboxBonusType.ReclaimerCooldown);
                break;
            default:
                break;
        }
        // Added for every type, the default case included, so a ship turret-speed bonus of 0.2 on
        // an untouched 1 gives a cooldown divisor of 1.2.
        bonusCooldown += ShipController.control.TurretSpeedBonus();
    }

    /// <summary>
    /// ControlWeapons reads this at start and writes it back through setBonusDamage when
    /// overclocking and resetting.
    /// </summary>
    public float getBonusDamage()
    {
        return bonusDamage;
    }

    public void setBonusDamage(float value)
    {
        bonusDamage = value;
    }

    public WeaponType TypeOfWeapon()
    {
        return weaponType;
    }

    #endregion
	// Update is called once per frame
	protected virtual void Update ()
	{
        // Cleared each frame so a release decision never carries over from the previous frame.
        noLongerAttack = false;
		if(timeToNextFire > 0f){

            // With target acquisition both CombatController multipliers speed the countdown; for
            // example a cooldownBonus of 1.5 and a targetAcquisitionAmount of 2 remove 3 seconds
            // per real second.
            if (usesTargetAcquisition)
            {
                timeToNextFire -= Time.deltaTime * CombatController.combatcontroller.cooldownBonus * CombatController.combatcontroller.targetAcquisitionAmount;
            }
            else
            {
                timeToNextFire -= Time.deltaTime * CombatController.combatcontroller.cooldownBonus;
            }

            // Clamping to exactly zero is what lets ReadyToFire's equality test and the check
            // below succeed.
            if (timeToNextFire < 0){
				timeToNextFire = 0;
			}
		}
        if (curTarget != null)
        {
			// The target is only revalidated when the weapon could fire, or every frame for
			// continuous fire, so a target that leaves range mid-cooldown is kept until the
			// cooldown ends.
			if(timeToNextFire == 0 || continuousFire){
				// A missing cached transform or a dead enemy releases the target without touching
				// the enemy's turretTargetting or turretDamage; every later case updates both.
				if(curTarget.transformCache == null){
    				noLongerAttack = true;
				}else if(!curTarget.gameObject.activeInHierarchy){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
				}else if(curTarget.IsDead()){
    				noLongerAttack = true;
    
				}else if(CombatController.combatcontroller.PlayerDied()){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
    
				}else if(ShipController.control.IsStunned() && !isStaticTurret){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
    
				}else if((curTarget.transform.position - cacheTransform.position).sqrMagnitude >(Mathf.Pow(Range, 2))){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
    
				}else if(Physics.Raycast(cacheTransform.position, curTarget.transformCache.position-cacheTransform.position, Vector3.Distance(curTarget.transformCache.position, cacheTransform.position), ignoreShipCollider? WeaponControl.weaponcontrol.asteroidOnlyMask : WeaponControl.weaponcontrol.combinedMask)){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
    
				}else if(curTarget.collider != null && !curTarget.collider.enabled){
    				noLongerAttack = true;
					curTarget.turretTargetting++;
					curTarget.turretDamage += turretDamage;
				}
			}
        }else{
            // With no target, busy is forced false every frame.
            noLongerAttack = true;
        }
        if (noLongerAttack){
		    busy = false;
    		curTarget = null;
        }
	}
	/// <summary>
	/// Releases the target on request or through RefreshTarget, updating the enemy's
	/// turretTargetting and turretDamage like the release cases in Update; busy is cleared even
	/// when there is no target.
	/// </summary>
	public void ClearTarget(){
		busy = false;
		if(curTarget != null){
			curTarget.turretTargetting++;
			curTarget.turretDamage += turretDamage;
			curTarget = null;
		}
	}
	/// <summary>
	/// Fires only when the cooldown is exactly zero, a target is held, the player can fire, fire
	/// control is not blocking a firegroup weapon, and either the shot's fuel fits or the turret is
	/// static. For example with 5 fuel, fuelUsage 6 and a deduction of 2, 5 minus 3 leaves 2, which
	/// is above zero, so the shot is allowed.
	/// </summary>
	protected bool ReadyToFire(){
		if(timeToNextFire == 0){
			if(curTarget != null && (ShipController.control.gameFuel - fuelUsage/ShipController.control.TurretPowerUsageDeduction() > 0 || isStaticTurret)){
				if(CombatController.combatcontroller.CanPlayerFire()){
					if(firegroup && CombatController.combatcontroller.FireControlled()){
						return false;
					}else{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Call after each shot: spends the same fuel ReadyToFire tested, then restarts the timer as
	/// coolDown divided by bonusCooldown plus a random extra. With coolDown 2, bonusCooldown 1.25
	/// and randomCooldownRange 0.4 the next shot comes 1.6 to 2.0 seconds later, before
	/// CombatController's speed-ups.
	/// </summary>
	protected void ResetCoolDown(){
		if(!isStaticTurret){
			CombatController.combatcontroller.deductFuel(fuelUsage/ShipController.control.TurretPowerUsageDeduction());
		}
		timeToNextFire = coolDown/bonusCooldown+Random.value*randomCooldownRange;
	}

    /// <summary>
    /// The shown subclasses store the enemy as curTarget and set busy.
    /// </summary>
    public abstract void Target(BaseEnemy enem);
    /// <summary>
    /// Clears first so the old enemy's counters are updated before WeaponControl is asked for a new
    /// target for this weapon.
    /// </summary>
    protected void RefreshTarget()
    {
        ClearTarget();
        WeaponControl.weaponcontrol.GetTargetForWeapon(this);
    }
}
