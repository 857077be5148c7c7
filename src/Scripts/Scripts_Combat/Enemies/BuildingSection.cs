/*
 * Makes one damageable section of a larger building. It takes damage unless immortal, reports to
 * the challenge stats and the shield, and supports a timed slow. Start sets starting health,
 * resolves the death effect and registers with EnemyController after half a second unless
 * immortal, while OnEnable registers at once. Update handles death once: it registers the death,
 * starts a burst of death effects, hides meshes and deregisters from weapon control; on other
 * frames it lets chill effects decay. EnableCollider and DisableCollider toggle the collider
 * together with immortality.
 */
using UnityEngine;
using System.Collections;

public class BuildingSection : BaseEnemy
{
    public GameObject[] DisableOnDeath;
    
    [Header("Health Control")]
    public float OverrideStartHealth;
    public bool isImmortal;
    public bool hasShield;
    public Forge3D.Forcefield_Mobile shieldScript;

    public Collider secondaryTriggerCollider;

    public bool disableColliderOnDeath;

    bool deadRegistered;

    public float deathEffectMinTime;
    public float deathEffectMaxTime;
    public int deathEffects = 9;

    public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage)
    {

        if (isImmortal)
        {
            return;
        }
        // Health is clamped at zero below, but the challenge stat receives the full damage passed
        // in, so overkill counts too.
        health -= damage;
        if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
        {
            ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage);
        }
        if (health < 0f)
        {
            health = 0f;
        }

        if(hasShield && shieldScript != null)
        {
            shieldScript.OnHit(lastHitLocation, 1);
        }


    }

    /// <summary>
    /// Each call cancels the pending undo and schedules a new one, so the latest call sets the end.
    /// Example: a 3 s field followed 2 s later by a 5 s field ends at 7 s.
    /// </summary>
    public override void ApplyTemporalField(float time, float amount)
    {
        if (canBeSlowed)
        {
            isSlowed = true;
            temporalAdjustment = amount;
            CancelInvoke("UndoTemporalField");
            Invoke("UndoTemporalField", time);
        }
    }

    public override void UndoTemporalField()
    {
        CancelInvoke("UndoTemporalField");
        isSlowed = false;
    }

    void Start()
    {
        base.Start();
        // Zero means startHealth times healthMultiplier, for example 200 × 1.5 = 300; any other
        // value is used as given.
        if (OverrideStartHealth == 0)
        {
            health = startHealth * healthMultiplier;
        }
        else
        {
            health = OverrideStartHealth;
        }
        goCache = gameObject;
        transformCache = transform;
        if (deathEffect == null)
        {
            deathEffect = EffectsController.effectscontroller.GetParticleByID(deathEffectTag);
        }
        if (!isImmortal)
        {
            Invoke("Register", 0.5f);
        }
        isSpawning = false;
        turretTargetting = baseTurretTargetting;
        turretDamage = baseturretDamage;
    }

    public void Register()
    {
        EnemyController.control.Register(this);
    }

    void Update()
    {
    

            // deadRegistered lets the death branch run only once; on every other frame, including
            // those after death, the else branch decays chill.
            if (health <= 0 && !deadRegistered)
            {

                // Reported as a Turret death with the section's startHealth.
                CombatController.combatcontroller.RegisterEnemyDeath(EnemyTypes.Turret, startHealth,transformCache.position);
            if (EndlessController.instance != null && EndlessController.instance.insideEndless)
            {
                    EndlessController.instance.lastKilledLocation = transformCache.position;
            }
            if (deathEffect != null)
            {
                StartCoroutine(ExploderizeIt());
            }
            if (DisableOnDeath.Length > 0)
            {
                foreach (GameObject item in DisableOnDeath)
                {
                    item.SetActive(false);
                }
            }
            for (int i = 0; i < modelMeshes.Length; i++)
            {
                modelMeshes[i].enabled = false;
            }
            if (secondaryTriggerCollider != null)
            {
                secondaryTriggerCollider.enabled = false;
            }

            BlowUpTurrets();
            Destroy();
            deadRegistered = true;

            if (disableColliderOnDeath)
            {
                collider.enabled = false;
            }
        }
        else
        {
            ReduceChill();
            OutputChillEffects();
        }


    }
    IEnumerator ExploderizeIt()
    {
    
        // The post-decrement consumes the count: with 9, nine effects are emitted, each followed
        // by a random wait, and the field ends at -1.
        while (deathEffects-- > 0)
        {
            deathEffect.Emit(transformCache.position + -(collider.bounds.size / 2) + StarMaths.RandomPointInsideBoxBounds(collider.bounds.size), transformCache.forward, 1, true);
            yield return new WaitForSeconds(Random.Range(deathEffectMinTime, deathEffectMaxTime));
        }
    }
    /// <summary>
    /// Leaving immortality schedules Register, since Start skips registration for immortal
    /// sections.
    /// </summary>
    public void EnableCollider()
    {
        if (collider != null)
        {
            collider.enabled = true;
        }
        if (isImmortal)
        {
            Invoke("Register", 0.5f);
            isImmortal = false;
        }
    }

    public void DisableCollider()
    {
        if (collider != null)
        {
            collider.enabled = false;
        }
        // Switching to immortal also schedules Register before setting the flag.
        if (!isImmortal)
        {
            Invoke("Register", 0.5f);
            isImmortal = true;
        }
    }

    public void DisableColliderOnly()
    {
        if (collider != null)
        {
            if (collider.enabled)
            {
                collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// CancelInvoke drops any pending Register or UndoTemporalField call on this behaviour.
    /// </summary>
    void Destroy()
    {
        WeaponControl.weaponcontrol.DeRegisterEnemy(this);
        isDead = true;
        CancelInvoke();
    }

    void OnEnable()
    {
        EnemyController.control.Register(this);
    }
}
