/*
 * Each frame that ReadyToFire allows, takes a plasma bolt from either the generic pool or the
 * typed projectile pool, chosen by the turret's useCustomPool flag. It then applies the damage and
 * range bonuses, fires the bolt from the current firing point, emits the muzzle and firing
 * effects, advances the firing point and timer, and plays a random clip.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class PlasmaDrone : CombatDrone
{
	PlasmaBolt projectile;

	
	// Update is called once per frame
	void Update ()
	{
		base.Update ();
		if (ReadyToFire())
		{
			FireProjectile();
		}
	}

	private void FireProjectile()
	{

		if (turret.useCustomPool)
		{
			projectile = (PlasmaBolt) UbhSingletonMonoBehavior<PoolManager>.instance.Get(turret.projectilePrefab, true).GetComponent<BaseProjectile>();
		}
		else{
			projectile = (PlasmaBolt)ProjectilePool.pool.GetProjectile(turret.weaponType);
		}

		// Without a target nothing is fired and neither the firing point nor the timer advances,
		// so the next ready frame tries again.
		if (projectile != null && turret.curTarget != null)
		{
			
			projectile.SetBonus(bonusDamage, bonusRange*CombatController.combatcontroller.DroneRangeBonus()); 
			
			
			
			
			projectile.Fire(firingPoints[firingPointIndex]);
			
			if (muzzleEffect)
			{
				muzzleEffect.Emit(firingEffectPoints[firingPointIndex].position, firingEffectPoints[firingPointIndex].forward);
			}
			if (firingEffect != null)
			{
				firingEffect.EmitFromPointLookAtTransform(firingPoints[firingPointIndex].position, turret.curTarget.transformCache);
			}
			incrementFiringPoint();
			
			incrementFiringTimer();
			
			if (firingSound != null)
			{
				firingSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
				firingSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
				firingSound.clip = firingSoundClips[Random.Range(0, firingSoundClips.Length)];

				firingSound.Play();
			}


		}
	}
}
