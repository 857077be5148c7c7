/*
 * Throws the boss body at the player ship when chosen: plays the charge sound and horn particles
 * and applies an impulse of size chargeForce to the parent rigidbody, pointed at the ship.
 * Priority stores its 1-or-0 result in prioritycache. Fire acts only when that cached value is 1
 * and fireReady still holds, so Fire does nothing until Priority has returned 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossRepairCharge : BossWeapon
{
	public AudioSource chargeSound;
	public ParticleSystem hornParticleSystem;
	public float chargeForce;
	Transform parentTransform;
	Transform transformcache;
	Rigidbody rb;
	Collider[] collcache;
	Vector3 directionCache;
	float prioritycache;

	public override BossWeaponMessage Fire()
	{
		if (prioritycache == 1f && fireReady)
		{
			fireTimer = 0f;
			if (chargeSound != null)
			{
				chargeSound.Play();
			}
			hornParticleSystem.Play();
			// The direction runs from the root transform to the ship and is normalised, so the
			// impulse has the same size at any distance.
			directionCache = SetStaticShipObject.shipTransformCache.position - parentTransform.position;
			directionCache = directionCache.normalized;
			rb.AddForce(directionCache * chargeForce, ForceMode.Impulse);
		}
		return BossWeaponMessage.Nothing;
	}

	public override bool IsBlocking()
	{
		return false;
	}


	public override float Priority(List<BossWeaponMessage> message)
	{
		if (isInRange() && fireReady && CombatController.combatcontroller.isOnFuelDock)
		{
			prioritycache = 1f;
			return 1f;
		}
		else
		{
			prioritycache = 0f;
			return 0f;
		}
	}

	// Use this for initialization
	void Start()
	{
		base.Start();
		// The rigidbody is looked up on this object or a parent, while the direction origin is
		// transform.root, so the weapon has to sit under the boss body.
		rb = GetComponentInParent<Rigidbody>();
		parentTransform = transform.root;
		transformcache = transform;
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}
}
