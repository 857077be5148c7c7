/*
 * Fires a two-stage boss railgun. Starting the shot turns on a laser-pointer line; once
 * projectileFireTimer passes a threshold, the pointer is hidden, one ray is cast straight ahead
 * from each firepoint, hits deduct health, and ResetTimer ends the shot. Priority, Interrupt and
 * the not-firing branch of Fire all hide the pointer, so it is visible only between the start and
 * the shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaRailgun : BossWeapon
{
	public float damagePerHit;

	public bool hasStartedFire;

	public LineRenderer laserPointer;
	public Transform[] firepoints;
	public float laserPointerTime = 0.3f;


	float prioritycache;
	int counthit;
	Ray raycache;
	Transform transformcache;
	float damagecache;

	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady && !hasStartedFire)
		{


			projectileFireTimer = -projectileFireTime;
			hasStartedFire = true;
			fireTimer = 0f;
			ShivaEffects.instance.FireRailgunLaserpointer();
			laserPointer.enabled = true;
		}
		if (isFiring)
		{
			// The timer starts at -projectileFireTime, so the threshold is reached after it has
			// risen by laserPointerTime. For example, with 0.3 and 1, the timer starts at -1 and
			// the shot fires once it exceeds -0.7.
			if (projectileFireTimer > (laserPointerTime - projectileFireTime))
			{
				laserPointer.enabled = false;
				ShivaEffects.instance.FireRailgun();
				for (int i = 0; i < firepoints.Length; i++)
				{
					raycache = new Ray(firepoints[i].position, firepoints[i].forward);

					if (Physics.Raycast(raycache, Range, (int)blockedBy, QueryTriggerInteraction.Ignore))
					{
						// Each hit deals damagePerHit divided by the firepoint count, truncated to
						// int. For example, 100 over 3 firepoints gives 33 per hit, or 99 if all
						// three hit. damageMultiplier does not enter this formula.
						CombatController.combatcontroller.deductHealth((int)(damagePerHit / firepoints.Length), SetStaticShipObject.shipTransformCache.position, false);
						ShivaEffects.instance.EmitRailgunHitEffect(SetStaticShipObject.shipTransformCache.position, firepoints[i].forward);
					}
				}
				ResetTimer();

			}
		}
		else
		{
			if (hasStartedFire)
			{
				hasStartedFire = false;
				
			}
			laserPointer.enabled = false;
		}
		return BossWeaponMessage.Nothing;
	}

	public override void Interrupt()
	{
		if (hasStartedFire)
		{
			hasStartedFire = false;
			
		}
		laserPointer.enabled = false;
	}

	public override bool IsBlocking()
	{
		if (isFiring && preventOtherFire)
		{
			return true;
		}

		return false;
	}

	public override float Priority(List<BossWeaponMessage> message)
	{
		if (isFiring)
		{
			return 1f;
		}
		// Hiding the pointer here covers any selection pass in which the weapon is not firing.
		laserPointer.enabled = false;
		if (!fireReady)
		{
			return 0f;
		}else
		{
			if (message.Contains(BossWeaponMessage.Angry))
			{
				damageMultiplier = angryDamageMultiplier;
			}

			//Distance check
			prioritycache = basePriority;
			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.6f);

			if (CombatController.combatcontroller.playerHealthMAV < 0.5f)
			{
				prioritycache += 0.1f;
			}

			if (ShipController.control.IsStunned())
			{
				prioritycache += 0.1f;
			}


			if (ShipController.control.gameShield / ShipController.control.ShipShield() < 0.1f)
			{
				prioritycache += 0.15f;
			}


			//Use of a powerful ability
			if (CombatController.combatcontroller.JustUsedEnergyPulse())
			{
				prioritycache += 0.1f;
			}

			return Mathf.Clamp(prioritycache, 0f, 1f);
		}
	}
	// Use this for initialization
	void Start()
	{
		base.Start();
		transformcache = transform;
	}
}
