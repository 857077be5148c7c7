/*
 * Fires twin boss flamethrowers that cast a fan of rays from each firing position on every Fire
 * call while isFiring holds. Per-frame damage is scaled by hits over the total ray count across
 * all positions, and a hit effect is placed at a raycast hit point. Start builds the fan angles
 * and that total. Fire sets hasStartedFire when the flames begin and clears it once isFiring ends,
 * and Interrupt clears it too. Priority keeps the weapon at 1 while firing, returns 0 when it is
 * not ready, and otherwise scores it from distance, the player's state and recent ram blinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaFlamethrower : BossWeapon
{
	public float damagePerSecond;

	public bool hasStartedFire;

	public float FlameThrowerAngle;

	public int damageSpikes;
	int totalSpikes;
	float[] damageAngles;

	float prioritycache;
	int counthit;
	Ray raycache;
	Transform transformcache;
	float damagecache;
	RaycastHit flameHitInfo;

	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady && !hasStartedFire)
		{
			projectileFireTimer = -projectileFireTime;
			hasStartedFire = true;
			fireTimer = 0f;
			ShivaEffects.instance.FireFlamethrowers();
		}
		if (isFiring)
		{
			for (int j = 0; j < firingPositions.Length; j++)
			{
				counthit = 0;
				for (int i = 0; i < damageAngles.Length; i++)
				{
					raycache = new Ray(firingPositions[j].position, Quaternion.Euler(0f, damageAngles[i], 0f) * firingPositions[j].forward);

					// flameHitInfo is shared by every ray, so only its last assignment reaches the
					// hit effect below.
					if (Physics.Raycast(raycache, out flameHitInfo, Range, (int)blockedBy, QueryTriggerInteraction.Ignore))
					{
						counthit++;
					}
				}
				if (counthit > 0f)
				{
					// Dividing by totalSpikes means the whole weapon deals damagePerSecond per
					// second only when every ray hits. For example, 2 positions × 5 spikes gives
					// 10 rays, and 5 hits at 120 per second over 0.05 s gives 3. damageMultiplier
					// does not enter this formula.
					damagecache = damagePerSecond * ((float)counthit / (float)totalSpikes) * Time.deltaTime;
					CombatController.combatcontroller.deductHealth((int)damagecache, SetStaticShipObject.shipTransformCache.position, false);
					ShivaEffects.instance.EmitFlamethrowerHitEffect(flameHitInfo.point, flameHitInfo.point - firingPositions[j].position);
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
				damageMultiplier = angryDamageMultiplier;
			}

			//Distance check
			prioritycache = basePriority;
			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);

			if (CombatController.combatcontroller.playerHealthMAV > 0.9f)
			{
				prioritycache += 0.1f;
			}

			if (ShipController.control.IsStunned())
			{
				prioritycache += 0.5f;
			}


			// Having more than one dash charge lowers the score.
			if (ShipController.control.dashCharges > 1)
			{
				prioritycache -= 0.1f;
			}

			if (CombatController.combatcontroller.cooldownBonusTimer >= 0f)
			{
				prioritycache += 0.1f;
			}

			if (Shiva.instance != null)
			{
				// A positive ram-blink recency from the boss adds 0.3, whichever of the two boss
				// instances is present.
				if (Shiva.instance.GetRamBlinkRecency() > 0)
				{
					prioritycache += 0.3f;
				}
			}
			else if (ShivaEndless.instance != null)
			{
				if (ShivaEndless.instance.GetRamBlinkRecency() > 0)
				{
					prioritycache += 0.3f;
				}
			}
			return Mathf.Clamp(prioritycache, 0f, 1f);
		}
	}
	// Use this for initialization
	void Start()
	{
		base.Start();
		damageAngles = new float[damageSpikes];
		float currentAngle = -FlameThrowerAngle / 2f;
		damageAngles[0] = currentAngle;
		for (int i = 1; i < damageSpikes; i++)
		{
			currentAngle += FlameThrowerAngle / (damageSpikes - 1);
			damageAngles[i] = currentAngle;
		}
		// totalSpikes is fixed from firingPositions.Length at Start, so if the array changes later
		// the divisor no longer matches it.
		totalSpikes = firingPositions.Length * damageSpikes;
		transformcache = transform;
	}
}
