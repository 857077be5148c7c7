/*
 * Drops a barrage of rocketAmount projectiles near the player ship from a fixed height, one at a
 * time. Fire sets hasStartedFire when the barrage begins and loads the rocket count and the
 * initial delay. On each call while isFiring holds, it counts the delay down and spawns a rocket
 * whenever the delay expires. Once isFiring ends, hasStartedFire is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaMissileStrike : BossWeapon
{
	public int rocketAmount = 20;
	float prioritycache;
	Transform transformcache;
	int rocketsLeft;
	float rocketTime;
	public float fireHeight = 40f;
	public float rocketTimer = 0.2f;
	public float rocketTimerRandom =0.1f;
	public float initialRocketDelay = 2f;
	public bool hasStartedFire;
	public float spawnRandomness = 5f;
	Vector3 fireLoc;
	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady && !hasStartedFire)
		{
			projectileFireTimer = -projectileFireTime;
			hasStartedFire = true;
			fireTimer = 0f;
			ShivaEffects.instance.FireShivaStrike();
			rocketsLeft = rocketAmount;
			rocketTime = initialRocketDelay;
		}
		if (isFiring)
		{
			// ResetTimer is called once the count is used up, but the countdown below still runs
			// on this same call.
			if (rocketsLeft <= 0)
			{
				ResetTimer();
			}
			rocketTime -= Time.deltaTime;
			if (rocketTime <= 0)
			{
				// Each gap is rocketTimer plus up to rocketTimerRandom. With the defaults, the
				// 20th rocket spawns about 5.8 to 7.7 s after the start: a 2 s delay plus 19 gaps
				// of 0.2 to 0.3 s.
				rocketTime = rocketTimer + Random.Range(0f, rocketTimerRandom);
				rocketsLeft--;
				// The spawn point is a random offset within spawnRandomness of the ship, and y is
				// then forced to fireHeight in world space. The first firing position is moved
				// there so FireProjectile spawns from that point.
				fireLoc = SetStaticShipObject.shipTransformCache.position + Random.insideUnitSphere * spawnRandomness;
				fireLoc.y = fireHeight;
				firingPositions[0].position = fireLoc;
				FireProjectile();
			}
		}else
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

	public override float Priority(List <BossWeaponMessage>  message)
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


			prioritycache = basePriority;


			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);

			if (ShipController.control.IsStunned())
			{
				prioritycache += 0.1f;
			}

			if (ShipController.control.dashCharges == 0)
			{
				prioritycache += 0.2f;
			}


			if (CombatController.combatcontroller.JustUsedAbyssGenerator())
			{
				prioritycache += 0.2f;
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
