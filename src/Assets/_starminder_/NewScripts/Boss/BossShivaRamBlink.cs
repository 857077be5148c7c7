/*
 * Performs a boss ram attack. Starting it turns on the boss's boosters for boostTime. For as long
 * as the weapon fires or the boss reports boostersOn, Fire counts down blinkTime and, every
 * blinkTimer seconds, teleports blinkTransform to a new spot facing the player ship. With no
 * blinkTarget, that spot is a short step away from the ship along the line from the ship to the
 * boss.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaRamBlink : BossWeapon
{
	Transform transformcache;
	public Transform blinkTransform;
	public float boostTime = 5f;
	public float minBlinkDistance = 1f;
	public float maxBlinkDistance = 1.5f;
	public float blinkTimer = 0.5f;
	public bool hasStartedFire;

	float prioritycache;
	public Transform blinkTarget;
	float blinkTime;
	bool boostersOn;
	Transform blinkDestination;

	public override BossWeaponMessage Fire()
	{
		if (isInRange() && !isBlocked && fireReady && !hasStartedFire)
		{
			projectileFireTimer = -projectileFireTime;
			hasStartedFire = true;
			fireTimer = 0f;
			// Loading the full blinkTimer means the first blink comes one interval after the start
			// rather than on this call.
			blinkTime = blinkTimer;
			ShivaEffects.instance.FireRamBlink();
			if (Shiva.instance != null)
			{
				Shiva.instance.ActivateBoosters(boostTime);
			}
			else if (ShivaEndless.instance != null)
			{
				ShivaEndless.instance.ActivateBoosters(boostTime);
			}
		}

		// The blink loop also runs on boostersOn alone, so blinks continue after isFiring ends
		// until the boosters turn off. hasStartedFire is cleared only once neither condition
		// holds.
		if (isFiring || (Shiva.instance!=null && Shiva.instance.boostersOn) || (ShivaEndless.instance != null && ShivaEndless.instance.boostersOn))
					{
						blinkTime -= Time.deltaTime;
						if (blinkTime <= 0f)
						{
							blinkTime = blinkTimer;

							if (blinkTarget != null)
							{
								blinkDestination.position = blinkTarget.position;
							}
							else
							{
								// For example, a boss 10 units from the ship with the default
								// range of 1 to 1.5 ends up 11 to 11.5 units away on the same
								// line.
								blinkDestination.position = blinkTransform.position + (blinkTransform.position - SetStaticShipObject.shipTransformCache.position).normalized * Random.Range(minBlinkDistance, maxBlinkDistance);
							}

							blinkDestination.LookAt(SetStaticShipObject.shipTransformCache.position);
							ShivaEffects.instance.Blink(transformcache, blinkDestination);
							blinkTransform.position = blinkDestination.position;
							blinkTransform.rotation = blinkDestination.rotation;
							EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.ExplosionLight);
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
			prioritycache = basePriority;
			//Distance check
			prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), -0.1f, 0.5f);

			if (ShipController.control.IsStunned())
			{
				prioritycache += 0.6f;
			}

			if (CombatController.combatcontroller.IsPlayerCloaked())
			{
				// A cloaked player subtracts 1; for example, base 0.3 plus 0.5 distance plus 0.6
				// stun minus 1 gives 0.4.
				prioritycache--;
			}

			if (ShipController.control.dashCharges < 2)
			{
				prioritycache += 0.1f;
			}

			if (CombatController.combatcontroller.cooldownBonusTimer >= 0f)
			{
				prioritycache += 0.1f;
			}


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

		// A new empty GameObject holds the destination, and its transform is reused for every
		// blink so LookAt can produce the facing rotation.
		blinkDestination = new GameObject().transform;
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}
}
