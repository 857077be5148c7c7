/*
 * Turret that faces its target and, when ReadyToFire allows, launches a pooled projectile from its
 * barrels in turn at a randomly offset point near the target, then restarts the cooldown through
 * BaseWeapon.
 */
using UnityEngine;

public class EMPTurret : BaseWeapon {
	public float inaccuracy;
	
	public WeaponType projectileToFire;
	
	[Header("Barrel Firing")]
	public Transform[] firingPositions;

	public string muzzleEffectTag;
	private EffectsItem muzzleEffect;
	public Transform[] muzzleEffectPositions;

	public Animator head;
	public string FireAnimationName;
	private int fireAnimationNameHash;
	
	//positions
	
	private int currentFirePoint;
	private int totalFirePoints;

	public override void Target (BaseEnemy enem)
	{
		curTarget = enem;
		busy = true;
	}
	
	void Start(){
		base.Start();
		totalFirePoints = firingPositions.Length - 1;
		
		fireAnimationNameHash = Animator.StringToHash(FireAnimationName);

		// Applied after base.Start, which loaded ti for this turret's basicWeaponType.
		range *= ti;

		float randomizedStart = Random.Range (0.0F, 1.0F);
		head.Play("Idle", -1, randomizedStart);

		if (muzzleEffectTag != null){
			muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);	
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
		
		if(curTarget != null){
			transform.LookAt(curTarget.transform, Vector3.up);
		}

		if(ReadyToFire()){
			// insideUnitSphere scaled by inaccuracy, with y dropped, gives a horizontal miss of at
			// most inaccuracy units while the aim point keeps the target's height.
			Vector3 randomOffset = Random.insideUnitSphere * inaccuracy;
			
			Vector3 correctedOffset = new Vector3(randomOffset.x, 0, randomOffset.z);
			BaseProjectile proj = ProjectilePool.pool.GetProjectile(projectileToFire);
			if(proj != null){
				proj.SetBonus(bonusDamage, ti);
				proj.Fire(curTarget.transform.position + correctedOffset, firingPositions[currentFirePoint].position, cacheTransform.rotation);
				head.SetTrigger(FireAnimationName);
				if(muzzleEffect){
					muzzleEffect.Emit(muzzleEffectPositions[currentFirePoint].position, muzzleEffectPositions[currentFirePoint].forward, 1, true);
				}
				// Wraps the barrel index back to 0 after the last firing position.
				if (currentFirePoint + 1 > totalFirePoints){
					currentFirePoint = 0;
				}else{
					currentFirePoint ++;
				}
			}
			
			// Uses BaseWeapon's ResetCoolDown, so fuel and cooldown are spent even when the pool
			// returned no projectile.
			ResetCoolDown();
		}
	}
}
