/*
 * Fires boss rockets: when the weapon is in range, unblocked and ready, Fire calls
 * CallFireOnLinked, then fires a projectile. Only if that projectile succeeds does it play the
 * dumbfire effect and call ResetTimer. Priority scores the weapon from distance and the player's
 * angle to the boss, and it can also switch the weapon to its angry settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaDumbfireRocket : BossWeapon
{
	public bool reactsToAngryMessage;
	bool isAngry;
	public float angryFireTime;
	bool processedAngry;
	float priorityCache;
	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady)
		{
			// CallFireOnLinked runs before FireProjectile and whether or not the projectile
			// succeeds.
			CallFireOnLinked();
			if (FireProjectile())
			{
				ShivaEffects.instance.FireDumbfire();
				ResetTimer();
			}
		}
		return BossWeaponMessage.Nothing;
	}

	public override void Interrupt()
	{
		base.Interrupt();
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


		// The angry switch happens at most once, guarded by processedAngry, and only when
		// reactsToAngryMessage is set. It swaps in angryDamageMultiplier and angryFireTime even
		// when the weapon is not ready.
		if (reactsToAngryMessage && !processedAngry && message.Contains(BossWeaponMessage.Angry))
		{
			damageMultiplier = angryDamageMultiplier;
			calculatedFireTime = angryFireTime;
			processedAngry = true;
		}
		if (!fireReady)
		{
			return 0f;
		}
		else
		{
			priorityCache = basePriority;
			priorityCache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);
			if (Shiva.instance != null)
			{
				if (Shiva.instance.GetPlayerAngleToShiva() < 30f)
				{
					priorityCache += 0.2f;
				}
			}
			else if (ShivaEndless.instance != null)
			{
				if (ShivaEndless.instance.GetPlayerAngleToShiva() < 30f)
				{
					priorityCache += 0.2f;
				}
			}
			return Mathf.Clamp(priorityCache, 0f, 1f);
		}
	}
	// Use this for initialization
	void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}
}
