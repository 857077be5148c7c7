/*
 * A BaseEnemy turret that stays idle while the ship is beyond activationDistance. Inside firing
 * range, with clear line of sight, it turns toward the player and fires once shotTimer passes
 * timeBetweenShots. Projectiles come from PoolManager or from a list the turret owns. Setup runs
 * once, from whichever of Awake or OnEnable comes first, guarded by isInitialised. Each OnEnable
 * also resets the squared ranges and registers with EnemyController. Update works out isInRange
 * and clearSight for FireProjectile, or sets goodToFire for a child script that fires on its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FixedEnemyTurret : BaseEnemy
{
	[Header("Turret Control")]
	public bool colliderEnabledByExternal = false;

	[Header("Projectile")]
	[Tooltip("The prefab of the projectile to load")]
    public GameObject projectile;
	
	[HideInInspector]
	public List<BaseEnemyProjectile> projectiles = new List<BaseEnemyProjectile>();
	[HideInInspector]
	public bool isInRange = false;
    /// <summary>
    /// When true, clearSight is never recomputed after aiming and keeps its last value.
    /// </summary>
    public bool fireThroughEnemy = false;
	
	[Header("Fire Aiming")]
	public bool aimAtPlayer = true;
	public bool allowRotation = true;
	/// <summary>
	/// Lets a non-rotating tower count as in range whatever way it is facing.
	/// </summary>
	public bool towerIsAoe;
	public LayerMask fireBlockLayer;
    
	[Header("Sound Effect Settings")]
    public AudioSource fireSound;
    public AudioClip[] fireSoundClips;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMin;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMax;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMin;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMax;

	[Header("Free range turret")]
	public bool swivellingTurret;

	protected bool isInitialised = false;
	protected bool registered = false;
	/// <summary>
	/// When set, Update only raises goodToFire and leaves the actual shot to another script.
	/// </summary>
	public bool childScriptHandlesOwnFire;
	protected bool goodToFire = false;
	public GameObject[] disableOnDeath;

    BaseEnemyProjectile bep;

    Transform firePos;

    /// <summary>
    /// Set in world units but squared once in InitialiseItem, e.g. 40 becomes 1600, to compare with
    /// sqrMagnitude.
    /// </summary>
    public float activationDistance = 40f;

    public bool usePoolController = true;

    /// <summary>
    /// Starts true, so a turret that never runs a sight check can still fire.
    /// </summary>
    bool clearSight = true;

	public bool canFire = true;

    /// <summary>
    /// Tracks the fire animators' state so they are enabled or disabled only on a change.
    /// </summary>
    bool animatorsEnabled = true;

    public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage)
    {
        // Damage is scaled per damage type; if DamageMultiplier returns 1.5, a 20-point hit
        // removes 30 health.
        health -= damage * DamageMultiplier((int)typeOfDamage);

		if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
		{
			ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage * DamageMultiplier((int)typeOfDamage));
        }


        if (healthBar != null)
        {
            // The bar shows health as a fraction of startHealth times healthMultiplier.
            healthBar.UpdateSlider(health / (startHealth * healthMultiplier));
        }
    }

    public override void ApplyTemporalField(float time, float amount)
    {
        if (canBeSlowed)
        {
            temporalAdjustment = amount;
            isSlowed = true;

            // Turning speed is scaled by amount, e.g. 0.5 halves it.
            maxLookAtRotationDelta = originalMaxLookAtRotationDelta * temporalAdjustment;

            // Cancelling first means a new field restarts the timer instead of ending early on an
            // older one.
            CancelInvoke("UndoTemporalField");
            Invoke("UndoTemporalField", time);
        }
    }

    public override void UndoTemporalField()
    {
        CancelInvoke("UndoTemporalField");
        isSlowed = false;
        maxLookAtRotationDelta = originalMaxLookAtRotationDelta;
    }

    void InitialiseItem()
    {
        // Creates this turret's own inactive projectiles when no pool is used; otherwise it asks
        // PoolManager to preload projectileQuantity copies.
        health = startHealth;

        if (!usePoolController)
        {
            BaseEnemyProjectile proj;
            GameObject temp;
            for (int i = 0; i < projectileQuantity; i++)
            {
                temp = (GameObject)Instantiate(projectile);
                temp.SetActive(false);
                proj = (BaseEnemyProjectile)temp.GetComponent(typeof(BaseEnemyProjectile));
                projectiles.Add(proj);
            }
        }
        else
        {
            // Use the preloading function to optimise things
            if (projectile != null)
            {
                PoolManager.instance.AddPreloadObject(projectile, projectileQuantity);
            }
        }

        rb = (Rigidbody)gameObject.GetComponent(typeof(Rigidbody));

        if (fireSound != null)
        {
            fireSound.Stop();
        }

        // Turrets that ignore movement AI, or props, are registered at once and leave the spawning
        // state, since Update only aims and fires when isSpawning is false.
        if (ignoreMovementAI)
        {
            EnemyController.control.Register(this);
            registered = true;
            isSpawning = false;
        }
        else if (propItem)
        {
            EnemyController.control.Register(this);
            registered = true;
            isSpawning = false;
        }

        // Squaring here relies on InitialiseItem running only once; a second run would square the
        // value again.
        activationDistance = Mathf.Pow(activationDistance, 2);

        isInitialised = true;
    }

    public override void OnEnable()
    {
        base.OnEnable();

		if (!allowRotation)
		{
			this.transform.SetLocalEulerAnglesY(0);
        }
        
        isInRange = false;
        // Firing and flee ranges are squared again on every enable, so Update compares squared
        // distances.
        ResetAI();

		// Make sure turret collider is off
		// So we don't bump into it
		if (colliderEnabledByExternal)
		{
			collider.enabled = false;
		}

		// Awake is only called once when in the pool manager, so we need to check this here as well
		if (!isInitialised)
		{
			InitialiseItem();
		}

        // Registering on every enable is harmless because Register ignores duplicates, and
        // EnemyController drops the turret once it is inactive.
        EnemyController.control.Register(this);
    }

	private void Awake()
	{
		base.Awake();

		// When the layer is re-enabled, awake is called rather than enable. 
		// We also need to check this as this object is never destroyed by itself, 
		// so awake isn't called for the first time on enable, awake is called
		// after first being disabled
		if (!isInitialised)
		{
			InitialiseItem();
		}
	}

	private void EnableThis()
	{
		gameObject.SetActive(true);
	}

	private void ResetAI()
	{
		hasFleed = false;
		isFleeing = false;
		sqrFleeDistance = Mathf.Pow(fleeDistance, 2);

		sqrFiringRange = Mathf.Pow(firingRange, 2);
	}

	public override void Update()
	{
        // Beyond the activation distance the animators are switched off once, and the rest of
        // Update, including base.Update, is skipped.
        if((SetStaticShipObject.shipTransformCache.position - transformCache.position).sqrMagnitude > activationDistance)
        {
            if(animatorsEnabled)
            {
                for (int i = 0; i < fireAnimation.Length; i++)
                {
                    fireAnimation[i].enabled = false;
                }
                animatorsEnabled = false;
            }
            return;
        }
		base.Update();

		if (!isSpawning)
		{
			isInRange = false;

			rayCache.origin = transformCache.position;
			rayCache.direction = SetStaticShipObject.shipTransformCache.position - transformCache.position;

			float rayDistance;

			rayDistance = rayCache.direction.magnitude;

            // Make sure the tower does not turn on forever
            if (rayDistance > firingRange)
            {
                rayDistance = firingRange;
            }

			// Aiming needs all three: the ship within squared firing range, nothing on
			// fireBlockLayer along the ray up to rayDistance, and firing allowed.
			if ((transformCache.position - SetStaticShipObject.shipTransformCache.position).sqrMagnitude < sqrFiringRange
				&& !Physics.Raycast(rayCache, rayDistance, (int)fireBlockLayer) && canFire == true)
			{
				// Turn on aiming
                if(!animatorsEnabled)
                {
                    for (int i = 0; i < fireAnimation.Length; i++)
                    {
                        fireAnimation[i].enabled = true;
                    }
                    animatorsEnabled = true;
                }

				if (!swivellingTurret)
				{
					rotationTarget = RotationTarget();
				}
				else
				{
					rotationTarget = RotationTargetWithY();
				}

				// While the turret is still turning, isInRange stays false, so it only fires once
				// it is within rotationEpsilon of the target.
				if (allowRotation && Quaternion.Angle(transformCache.rotation, rotationTarget) > rotationEpsilon && CombatController.combatcontroller.CanEnemyTrack() && !isStunned)
				{
					transformCache.rotation = Quaternion.RotateTowards(transformCache.rotation, rotationTarget, maxLookAtRotationDelta * Time.deltaTime);
					isInRange = false;
				}
				else if (allowRotation)
				{
					isInRange = true;
					if (fireThroughEnemy == false)
					{
						// The rotating turret checks sight along the full firingRange, not the
						// clamped rayDistance.
						if (Physics.Raycast(rayCache, firingRange, (int)fireBlockLayer))
						{
							clearSight = false;
						}
						else
						{
							clearSight = true;
						}
					}
				}
				else // stationary tower
				{
					// A fixed tower fires only when already facing the target within
					// rotationEpsilon, unless it is an area tower.
					if (towerIsAoe || Quaternion.Angle(transformCache.rotation, rotationTarget) <= rotationEpsilon)
					{
						isInRange = true;
						if (fireThroughEnemy == false)
						{
							if (Physics.Raycast(rayCache, rayDistance, (int)fireBlockLayer))
							{
								clearSight = false;
							}
							else
							{
								clearSight = true;
							}
						}
					}
				}
			}
			else
			{
                // Turn off aiming
                if(animatorsEnabled)
                {
                    for (int i = 0; i < fireAnimation.Length; i++)
                    {
                        fireAnimation[i].enabled = false;
                    }
                    animatorsEnabled = false;
                }
			}

			// goodToFire is cleared every frame and set only on a frame where a shot is due.
			goodToFire = false;

			if (isInRange && !isDead && clearSight && !isStunned && canFire == true)
			{
				// Stop catastrophic fire rate
				if (shotTimer > timeBetweenShots)
				{
					goodToFire = true;
					if (!childScriptHandlesOwnFire)
					{
						FireProjectile();
					}
				}
			}

			if (propItem)
			{
                // If dead, destroy all extra projectiles
                if (isDead)
                {
                    // Only projectiles this turret created itself are deleted; pooled ones are
                    // just dropped from the list.
                    if (!usePoolController)
                    {
                        foreach (BaseEnemyProjectile b in projectiles)
                        {
                            if (b != null)
                            {
                                b.Delete();
                            }
                        }
                    }

                    projectiles.Clear();
                }
			}

			if (isDead)
			{
				// Runs on every frame while dead, so these objects stay off.
				if (disableOnDeath.Length > 0)
				{
					for (int i = 0; i < disableOnDeath.Length; i++)
					{
						disableOnDeath[i].SetActive(false);
					}
				}
			}
		}
	}

    public void EnableCollider()
    {
        collider.enabled = true;
    }

    public void DisableCollider()
    {
        collider.enabled = false;
    }

    // Disable collider only if it is not already disabled
    public void DisableColliderOnly()
    {
        if (collider.enabled)
        {
            collider.enabled = false;
        }
    }

	public void DisableFire()
	{
		canFire = false;
	}

	public void EnableFire()
	{
		canFire = true;
	}

	private void FireProjectile()
	{
		// If combat controller allows us to fire, then fire
		if (CombatController.combatcontroller.CanEnemyFire() && !IsDead() && isInRange)
		{
            bep = null;
            // If not using pool, find inactive projectile
            if (!usePoolController)
            {
                // The loop does not stop at the first match, so the last inactive projectile in
                // the list is used.
                for (int i = 0; i < projectiles.Count; i++)
                {
                    if (!projectiles[i].isActive())
                    {
                        bep = projectiles[i];
                    }
                }
            }
            else if (projectile != null)
            {
                // The pool is asked to create an instance, so pooled turrets do not run out of
                // projectiles.
                bep = PoolManager.instance.Get(projectile, true).GetComponent<BaseEnemyProjectile>();
            }

			if (bep != null)
			{
				bep.setDamageMultiplier(damageMultiplier);

				if (fireSound != null)
				{
					FireSound();
				}

				// Move to firing location and aim
				if (firePositions.Length > 0)
				{
					// With no fire positions, the projectile starts at the turret's own position
					// and fires along its forward axis.
					firePos = nextFirePosition();
					
					if (bep.transform != null)
					{
						if (fireAnimation.Length > 0)
						{
							currentFireAnimator().SetTrigger("Fire");
						}

						bep.transform.position = firePos.position;
					}
				}
				else
				{
					bep.transform.position = transformCache.position;
				}

				// Aim projectile either at the player or where the tower is aiming
				if (aimAtPlayer)
				{
					bep.Fire(SetStaticShipObject.shipTransformCache.position);
				}
				else
				{
					if (firePositions.Length > 0)
					{
						bep.FireForward(firePos.forward);
					}
					else
					{
						bep.FireForward(transformCache.forward);
					}
				}

				// Fire Particles if any
				if (fireParticleGlobal != null)
				{
					if (fireParticlePositions.Length > 0)
					{
						if (forceEmitType)
						{
							fireParticleGlobal.Emit(currentFireParticlePosition().position, currentFireParticlePosition().forward, fireParticleCount);
						}
						else
						{
							fireParticleGlobal.EmitFromTransform(currentFireParticlePosition(), fireParticleCount);
						}
					}
					else
					{
						fireParticleGlobal.Emit(transformCache.position, bep.transform.forward, fireParticleCount);
					}
				}

                // Determine the fire rate needed, or adjust on the fly
                if (multiShotTimers.Length > 0)
                {
                    // Per-barrel delays are looked up by currentFirePosition, so multiShotTimers
                    // must have an entry for each fire position.
                    timeBetweenShots = multiShotTimers[currentFirePosition];
                }

				// Reset Shot Timer
				shotTimer = 0f;
			}
		}
	}

    protected void FireSound()
    {
        // Pitch and volume are picked from their 0 to 1 ranges, and the clip index can be any
        // entry in fireSoundClips.
        fireSound.pitch = UnityEngine.Random.Range(pitchRangeMin, pitchRangeMax);
        fireSound.volume = UnityEngine.Random.Range(volumeRangeMin, volumeRangeMax);
        fireSound.clip = fireSoundClips[UnityEngine.Random.Range(0, fireSoundClips.Length)];
        fireSound.Play();
    }
}
