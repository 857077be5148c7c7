/*
 * Turret that keeps a visible projectile in each barrel, fires pooled projectiles from the barrels
 * in turn, and refills an emptied barrel on a separate respawn timer. Start applies the range and
 * power-usage bonuses and derives the refill time from the bonused cooldown. Each Update runs the
 * base target checks, ticks the refill timer, faces the target and, when ReadyToFire allows, fires
 * from the current barrel and moves to the next.
 */
using UnityEngine;

public class DeployerTurret : BaseWeapon {
	public float inaccuracy;
	
	public WeaponType projectileToFire;

	/// <summary>
	/// Fraction of the bonused cooldown used as the barrel refill time.
	/// </summary>
	public float projectileRespawnPercent;

	[Header("Barrel Firing")]
	public GameObject[] barrelProjectiles;
	public Transform[] firingPositions;

	public string muzzleEffectTag;
	private EffectsItem muzzleEffect;
	public Transform[] muzzleEffectPositions;
	
	public string respawnEffectTag;
	private EffectsItem respawnEffect;
	
	public Animator head;
	public string FireAnimationName;
	private int fireAnimationNameHash;
	
	//positions
	
	private int currentFirePoint;
	/// <summary>
	/// Highest valid barrel index, not the barrel count.
	/// </summary>
	private int totalFirePoints;

	private float timeToRespawn;
	private float projectileRespawnTime = 0.1f;

	public override void Target (BaseEnemy enem)
	{
		curTarget = enem;
		busy = true;
	}

	void Start(){
		// Must run first: it loads ti, bonusPowerUsage and bonusCooldown, which the following
		// lines apply.
		base.Start();
		totalFirePoints = firingPositions.Length - 1;
		
		fireAnimationNameHash = Animator.StringToHash(FireAnimationName);

		range *= ti;
		
		fuelUsage /= bonusPowerUsage;
		
		float randomizedStart = Random.Range (0.0F, 1.0F);
		head.Play("Idle", -1, randomizedStart);

		// For example coolDown 2, bonusCooldown 1 and projectileRespawnPercent 0.5 give a refill
		// every second.
		projectileRespawnTime = (coolDown/bonusCooldown) * projectileRespawnPercent;

		if (muzzleEffectTag != null){
			muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);	
		}

		if (respawnEffectTag != null){
			respawnEffect = EffectsController.effectscontroller.GetParticleByID(respawnEffectTag);	
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
		
		// When the timer runs out it restarts and refills only the barrel due to fire next, with a
		// respawn effect, if that barrel is empty.
		if(timeToRespawn > 0f){
			timeToRespawn -= Time.deltaTime * CombatController.combatcontroller.cooldownBonus;
		}else{
			timeToRespawn = projectileRespawnTime;
			if(!barrelProjectiles[currentFirePoint].activeInHierarchy){
				barrelProjectiles[currentFirePoint].SetActive(true);
				if (respawnEffect != null){
					respawnEffect.Emit(firingPositions[currentFirePoint].position, firingPositions[currentFirePoint].forward, 1, true);
				}
			}
		}

		if(curTarget != null){
			transform.LookAt(curTarget.transform, Vector3.up);
		}

		if(ReadyToFire()){
			BaseProjectile proj = ProjectilePool.pool.GetProjectile(projectileToFire);
			if(proj != null){
				barrelProjectiles[currentFirePoint].SetActive(false);
				proj.SetBonus(bonusDamage, ti);
				proj.Fire(curTarget.transform.position, firingPositions[currentFirePoint].position, cacheTransform.rotation);
				barrelProjectiles[currentFirePoint].SetActive(false);
				head.SetTrigger(FireAnimationName);
				if(muzzleEffect){
					muzzleEffect.Emit(muzzleEffectPositions[currentFirePoint].position, muzzleEffectPositions[currentFirePoint].forward, 1, true);
				}
				// Cycles through barrels: with three firing positions the index goes 0, 1, 2, then
				// back to 0.
				if (currentFirePoint + 1 > totalFirePoints){
					currentFirePoint = 0;
				}else{
					currentFirePoint ++;
				}
			}
			
			//let's set the timer for when to respawn next projectile
			ResetCoolDown();
		}
	}

	/// <summary>
	/// Hides BaseWeapon's version for calls made from this class, doing the same fuel and cooldown
	/// work and also restarting the refill timer, so a barrel refills projectileRespawnTime after a
	/// shot.
	/// </summary>
	protected void ResetCoolDown(){
		if(!isStaticTurret){
			CombatController.combatcontroller.deductFuel(fuelUsage/ShipController.control.TurretPowerUsageDeduction());
		}
		timeToNextFire = coolDown/bonusCooldown+Random.value*randomCooldownRange;
		timeToRespawn = projectileRespawnTime;
	}

}
