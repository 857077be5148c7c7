/*
 * Each frame that ReadyToFire allows, takes a rocket from the generic or typed pool, chosen by the
 * turret's useCustomPool flag. It fires the rocket at the turret's current target from the current
 * firing point, then emits effects, advances the firing point and timer, and plays a random firing
 * clip at a random pitch and volume.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class RocketDrone : CombatDrone
{
	RocketProjectile projectile;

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
			projectile = (RocketProjectile)UbhSingletonMonoBehavior<PoolManager>.instance.Get(turret.projectilePrefab, true).GetComponent<BaseProjectile>();
		}
		else{
			projectile = (RocketProjectile)ProjectilePool.pool.GetProjectile(turret.weaponType);
		}

		// If no rocket was obtained or there is no target, nothing fires and the timer does not
		// advance.
		if (projectile != null && turret.curTarget != null)
		{

			projectile.SetBonus(bonusDamage, bonusRange*CombatController.combatcontroller.DroneRangeBonus());



			// Rockets receive the target object itself plus the firing point's position and
			// rotation.
			projectile.Fire(turret.curTarget.gameObject, firingPoints[firingPointIndex].position, firingPoints[firingPointIndex].rotation);
			
			
			if (muzzleEffect)
			{
				muzzleEffect.EmitFromTransform(firingEffectPoints[firingPointIndex]);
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
