/*
 * Teleports the boss in one of three modes chosen by inspector flags. The aggressive mode lands
 * near the player ship, the evasive mode lands on a farther ring around it, and the defensive mode
 * hops a short way from the boss's current spot. Priority scores the active mode from the player's
 * and boss's state and, in aggressive mode, also decides whether the next blink lands straight in
 * front of the ship. Fire builds the destination on a reused helper transform, plays the blink
 * effect, moves blinkTransform there facing the ship, shakes the camera and returns Teleport.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossShivaBlink : BossWeapon
{
	Transform transformcache;
	public Transform blinkTransform;
	public float aggressiveMinBlinkDistance = 10f;
	public float aggressiveMaxBlinkDistance = 30f;
	public float evasiveMinBlinkDistance = 30f;
	public float evasiveMaxBlinkDistance = 40f;
	public float defensiveMinBlinkDistance = 5f;
	public float defensiveMaxBlinkDistance = 10f;
	float prioritycache;
	public bool aggressiveBlinking;
	public bool evasiveBlinking;
	public bool defensiveBlinking;
	bool aggressiveInFaceBlink;
	Transform blinkDestination;

	public override BossWeaponMessage Fire()
	{
		
		if (isInRange() && !isBlocked && fireReady)
		{
			fireTimer = 0f;
			// Fire tests the flags in the order aggressive, evasive, defensive. If none is set,
			// blinkDestination keeps its previous position and rotation.
			if (aggressiveBlinking)
			{
				// aggressiveInFaceBlink is set only by Priority. In that case the destination is
				// aggressiveMinBlinkDistance along the ship's forward vector.
				if (aggressiveInFaceBlink)
				{
					blinkDestination.position = SetStaticShipObject.shipTransformCache.position + (SetStaticShipObject.shipTransformCache.forward * aggressiveMinBlinkDistance);
				}
				else
				{
					blinkDestination.position = SetStaticShipObject.shipTransformCache.position + StarMaths.randomPointInsideCircleMinDistance(aggressiveMinBlinkDistance, aggressiveMaxBlinkDistance);
				}
				blinkDestination.LookAt(SetStaticShipObject.shipTransformCache.position);
				
			}else if (evasiveBlinking)
			{
				blinkDestination.position = SetStaticShipObject.shipTransformCache.position + StarMaths.randomPointInsideCircleMinDistance(evasiveMinBlinkDistance, evasiveMaxBlinkDistance);
				blinkDestination.LookAt(SetStaticShipObject.shipTransformCache.position);
			}
			else if (defensiveBlinking)
			{
				// Defensive blinks are offset from the boss's own blinkTransform rather than from
				// the ship, but they still face the ship.
				blinkDestination.position = blinkTransform.position + StarMaths.randomPointInsideCircleMinDistance(defensiveMinBlinkDistance, defensiveMaxBlinkDistance);
				blinkDestination.LookAt(SetStaticShipObject.shipTransformCache.position);
			}
			// Blink is called before blinkTransform is moved, so at this call blinkTransform still
			// holds the old position.
			ShivaEffects.instance.Blink(transformcache, blinkDestination);
			blinkTransform.position = blinkDestination.position;
			blinkTransform.rotation = blinkDestination.rotation;
			EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.ExplosionLight);
			ResetTimer();
			// Teleport is returned only when a blink actually happened; every other call returns
			// Nothing.
			return BossWeaponMessage.Teleport;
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

			if (!defensiveBlinking)
			{
				prioritycache += Mathf.Clamp(priorityCurve.Evaluate(targetDistance / Range), 0f, 0.5f);
			}

			if (aggressiveBlinking)
			{
				if (CombatController.combatcontroller.JustUsedShotgun() || CombatController.combatcontroller.JustUsedForwardBeam())
				{
					prioritycache += 0.1f;
				}
				if (CombatController.combatcontroller.playerHealthMAV < 0.15f)
				{
					prioritycache += 0.1f;
				}
				if (ShipController.control.IsStunned())
				{
					prioritycache += 0.2f;
				}

				if (CombatController.combatcontroller.IsPlayerCloaked())
				{
					// A cloaked player subtracts a full 1 before the clamp. For example, base 0.3
					// plus distance 0.4 ends at 0 unless other bonuses add more than 0.3.
					prioritycache--;
				}
				if (ShipController.control.dashCharges == 0)
				{
					prioritycache += 0.1f;
				}

				// A shield ratio of exactly 1 means the player's shield is full.
				if (ShipController.control.gameShield / ShipController.control.ShipShield() == 1f)
				{
					prioritycache += 0.05f;
				}
				// The boss-state terms read Shiva.instance first and fall back to
				// ShivaEndless.instance. With neither present they are skipped, and
				// aggressiveInFaceBlink keeps its last value.
				if (Shiva.instance != null)
				{

					if (Shiva.instance.GetShivaAngleToPlayer() > 30f)
					{
						prioritycache += 0.2f;
					}

					if (!Shiva.instance.HasMovedMuchLately())
					{
						prioritycache += 0.2f;
					}

					if (Shiva.instance.healthPercentage < 0.3f)
					{
						prioritycache += 0.1f;
					}
					// A player angle above 130 degrees makes the next aggressive blink land in
					// front of the ship instead of at a random offset.
					if (Shiva.instance.GetPlayerAngleToShiva() > 130f)
					{
						aggressiveInFaceBlink = true;
					}
					else
					{
						aggressiveInFaceBlink = false;
					}
				}
				else if (ShivaEndless.instance != null)
				{

					if (ShivaEndless.instance.GetShivaAngleToPlayer() > 30f)
					{
						prioritycache += 0.2f;
					}

					if (!ShivaEndless.instance.HasMovedMuchLately())
					{
						prioritycache += 0.2f;
					}

					if (ShivaEndless.instance.healthPercentage < 0.3f)
					{
						prioritycache += 0.1f;
					}
					if (ShivaEndless.instance.GetPlayerAngleToShiva() > 130f)
					{
						aggressiveInFaceBlink = true;
					}
					else
					{
						aggressiveInFaceBlink = false;
					}
				}
			}

			else if (defensiveBlinking)
			{
				if (ShipController.control.IsStunned())
				{
					prioritycache -= 0.2f;
				}
				if (Shiva.instance != null)
				{


					if (!Shiva.instance.HasMovedMuchLately())
					{
						prioritycache += 0.3f;
					}


					// For example, base 0.2, stunned -0.2, not moving +0.3 and InDanger +0.7 give
					// 1.0.
					if (Shiva.instance.InDanger())
					{
						prioritycache += 0.7f;
					}
				}
				else if (ShivaEndless.instance != null)
				{
					if (!ShivaEndless.instance.HasMovedMuchLately())
					{
						prioritycache += 0.3f;
					}


					if (ShivaEndless.instance.InDanger())
					{
						prioritycache += 0.7f;
					}
				}
			}
			else if (evasiveBlinking)
			{
				if (Shiva.instance != null)
				{

					if (Shiva.instance.GetShivaAngleToPlayer() > 30f)
					{
						prioritycache += 0.4f;
					}
				}
				else if (ShivaEndless.instance != null)
				{
					if (ShivaEndless.instance.GetShivaAngleToPlayer() > 30f)
					{
						prioritycache += 0.4f;
					}
				}
				if (CombatController.combatcontroller.JustUsedAbyssGenerator())
				{
					prioritycache += 0.2f;
				}
			}

			return Mathf.Clamp(prioritycache, 0f, 1f);
		}
	}

	// Use this for initialization
	void Start()
	{
		base.Start();
		transformcache = transform;

		// A new empty GameObject holds the destination. Its transform is reused for every blink,
		// so LookAt can produce the facing rotation that is copied to blinkTransform.
		blinkDestination = new GameObject().transform;
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}
}
