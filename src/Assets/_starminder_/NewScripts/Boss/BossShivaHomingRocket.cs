/*
 * Fires boss homing rockets: Fire calls CallFireOnLinked, fires a projectile and, only when that
 * succeeds, plays the homer effect and calls ResetTimer. Priority adds distance and player-state
 * bonuses to basePriority and clamps the sum to 0..1.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaHomingRocket : BossWeapon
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
			CallFireOnLinked();
			if (FireProjectile())
			{
				ShivaEffects.instance.FireHomers();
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
		if (!fireReady)
		{
			return 0f;
		}
		else
		{
			priorityCache = basePriority;
			priorityCache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);
			// For example, base 0.2, curve 0.3, health under half +0.1 and one dash charge +0.1
			// give 0.7.
			if (CombatController.combatcontroller.playerHealthMAV < 0.5f)
			{
				priorityCache += 0.1f;
			}
			if (ShipController.control.IsStunned())
			{
				priorityCache += 0.2f;
			}
			if (ShipController.control.dashCharges <= 1)
			{
				priorityCache += 0.1f;
			}
			if (CombatController.combatcontroller.JustUsedTurboBoost())
			{
				priorityCache += 0.1f;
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
