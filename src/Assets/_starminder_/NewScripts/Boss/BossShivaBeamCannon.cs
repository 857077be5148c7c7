/*
 * Fires a sustained boss beam that casts a fan of rays from each firing position on every Fire
 * call while isFiring holds, and deals per-frame damage scaled by the share of rays that hit.
 * Start precomputes the fan's yaw offsets. Fire sets hasStartedFire when the beam begins and
 * clears it once isFiring ends, and Interrupt clears it as well. Priority keeps the beam at 1
 * while it fires, returns 0 when it is not ready, and otherwise scores it from distance and the
 * player's condition.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaBeamCannon : BossWeapon
{
	public float damagePerSecond;

	public bool hasStartedFire;

	public float FlameThrowerAngle;

	public int damageSpikes;
	float[] damageAngles;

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
			ShivaEffects.instance.FireBeamCannon();
		}
		if (isFiring)
		{
			for (int j = 0; j < firingPositions.Length; j++)
			{
				counthit = 0;
				for (int i = 0; i < damageAngles.Length; i++)
				{
					// Each ray is the firing position's forward vector rotated about world Y by
					// one fan angle.
					raycache = new Ray(firingPositions[j].position, Quaternion.Euler(0f, damageAngles[i], 0f) * firingPositions[j].forward);

					if (Physics.Raycast(raycache, Range, (int)blockedBy, QueryTriggerInteraction.Ignore))
					{
						counthit++;
					}
				}
				// Damage is damagePerSecond × (hits / damageSpikes) × deltaTime ×
				// damageMultiplier, then truncated to int. For example, 100 per second with 3 of 5
				// rays hitting at 0.02 s gives 1.2, which is deducted as 1. Each firing position
				// is scored on its own, so two positions with full hits deal twice the rate.
				if (counthit > 0f)
				{
					damagecache = damagePerSecond * ((float)counthit / (float)damageSpikes) * Time.deltaTime * damageMultiplier;
					CombatController.combatcontroller.deductHealth((int)damagecache, SetStaticShipObject.shipTransformCache.position, false);
					ShivaEffects.instance.EmitBeamCannonHitEffect(SetStaticShipObject.shipTransformCache.position, SetStaticShipObject.shipTransformCache.position - firingPositions[j].position);
				}
			}
		}
		else
		{
			if (hasStartedFire)
			{
				hasStartedFire = false;
				
			}
		}

		return BossWeaponMessage.Nothing;
	}

	public override void Interrupt()
	{
		if (hasStartedFire)
		{
			hasStartedFire = false;
			
		}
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
		else if (!fireReady)
		{
			return 0f;
		}
		else
		{
			if (message.Contains(BossWeaponMessage.Angry))
			{
				// This class sets damageMultiplier to the angry value and never sets it back.
				damageMultiplier = angryDamageMultiplier;
			}

			//Distance check
			prioritycache = basePriority;
			// The curve is sampled at targetDistance/Range and clamped to 0..0.5 before it is
			// added.
			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);

			if (CombatController.combatcontroller.playerHealthMAV < 0.25f)
			{
				prioritycache += 0.1f;
			}

			if (ShipController.control.IsStunned())
			{
				prioritycache += 0.5f;
			}

			if (ShipController.control.dashCharges == 0)
			{
				prioritycache += 0.15f;
			}

			if (ShipController.control.gameShield / ShipController.control.ShipShield() < 0.5f)
			{
				prioritycache += 0.15f;
			}


			//Use of a powerful ability
			if (CombatController.combatcontroller.JustUsedShotgun() || CombatController.combatcontroller.JustUsedForwardBeam())
			{
				prioritycache += 0.3f;
			}

			// For example, base 0.3, curve 0.4, stunned +0.5 and no dash charges +0.15 sum to
			// 1.35, which is clamped to 1.
			return Mathf.Clamp(prioritycache, 0f, 1f);
		}
	}
	// Use this for initialization
	void Start()
	{
		base.Start();
		// Angles run evenly from -FlameThrowerAngle/2 to +FlameThrowerAngle/2; 60° with 4 spikes
		// gives -30, -10, 10 and 30. A single spike leaves only the -FlameThrowerAngle/2 ray.
		damageAngles = new float[damageSpikes];
		float currentAngle = -FlameThrowerAngle / 2f;
		damageAngles[0] = currentAngle;
		for (int i = 1; i < damageSpikes; i++)
		{
			currentAngle += FlameThrowerAngle / (damageSpikes - 1);
			damageAngles[i] = currentAngle;
		}

		transformcache = transform;
	}
}
