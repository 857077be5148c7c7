/*
 * Lays boss mines. On a successful shot it plays the mine effect, tells whichever boss instance
 * exists to stare at the player and reverse for reverseTime seconds, and calls ResetTimer.
 * Priority first applies the one-time angry settings. It then returns 1 while firing, 0 when the
 * weapon is not ready, and otherwise a score built from distance and the player's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaMines : BossWeapon
{
	public bool reactsToAngryMessage;
	bool isAngry;
	public float angryFireTime;
	bool processedAngry;
	float prioritycache;
	public float reverseTime = 5f;
	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady)
		{
			CallFireOnLinked();
			if (FireProjectile())
			{
				ShivaEffects.instance.FireMines();
				if (Shiva.instance != null)
				{
					// Shiva.instance is preferred, and ShivaEndless.instance is used only when
					// there is no Shiva. With neither present, the mines still fire.
					Shiva.instance.StareAtPlayerAndReverse(reverseTime);
				}else if (ShivaEndless.instance != null)
				{
					ShivaEndless.instance.StareAtPlayerAndReverse(reverseTime);
				}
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
		// processedAngry makes this switch happen at most once, and it runs before any of the
		// early returns.
		if (reactsToAngryMessage && !processedAngry && message.Contains(BossWeaponMessage.Angry))
		{
			damageMultiplier = angryDamageMultiplier;
			calculatedFireTime = angryFireTime;
			processedAngry = true;
		}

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
			prioritycache = basePriority;
			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);
			if (CombatController.combatcontroller.playerHealthMAV < 0.3f)
			{
				prioritycache += 0.2f;
			}
			if (ShipController.control.IsStunned())
			{
				prioritycache -= 0.1f;
			}
			if (ShipController.control.dashCharges < 2)
			{
				prioritycache += 0.2f;
			}
			// Recent mine or quantum-mine use by the player adds 0.3; for example, base 0.2 plus
			// curve 0.2 plus 0.3 gives 0.7.
			if (CombatController.combatcontroller.JustUsedMines() || CombatController.combatcontroller.JustUsedQuantumMine())
			{
				prioritycache += 0.3f;
			}
			return Mathf.Clamp(prioritycache, 0f, 1f);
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
