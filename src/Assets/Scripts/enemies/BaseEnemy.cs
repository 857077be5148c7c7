/*
 * Base behaviour for pooled enemies: it resets an enemy each time it is enabled, plays a
 * grow-and-spin spawn-in, ticks status effects and the shot timer every frame, and runs a one-time
 * death sequence that reports the kill, drops resources and orbs, and later deactivates or
 * destroys the object. The usual path is Spawn (activates the object, so OnEnable resets state),
 * then Update finishes the spawn-in and registers with EnemyController. After that, Update handles
 * chill decay, shot timing and death. Stun and chill share ignoreMovementAI and the rigidbody drag
 * values. Subclasses supply damage handling and temporal slowing, and use the protected helpers
 * for fleeing, target prediction and cycling fire points.
 */
using Pathfinding;
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseEnemy : MonoBehaviour
{
    [Header("Stats")]
    public float healthMultiplier = 1f;
    public float stunMultiplier = 1f;
    public bool ignoreMovementAI = false;
    public bool propItem = false;

    [Header("Health bar")]
    public EnemyHealthBar healthBar;

    [Header("Camera and Radar")]
    public float CameraInfluence = 0f;
    public GameObject icon = null;

    [Header("Meshes & Animators")]
    // Base model
    public MeshRenderer[] modelMeshes;
    public GameObject[] movementMeshes;
    public Animator[] movementAnimations;
    /// <summary>
    /// Hashed once so SetMovementAnimationSpeed can set the "Speed" animator parameter without a
    /// string lookup each frame.
    /// </summary>
    private int hashName = Animator.StringToHash("Speed");

    //Enemy Colliders
    public Collider collider = null;

    public float startHealth;
    public float health;
    [HideInInspector]
    public float shield;
    public float startShield;
    public float baseSpeed;
    public EnemyTypes typeOfEnemy;
    [Tooltip("Enter in anything other than 100% damage")]
    public EnemyWeakness[] damageMultipliers;

    /// <summary>
    /// Written in the inspector as a plain distance, but squared once on the first OnEnable and
    /// from then on compared against squared distances in Update.
    /// </summary>
    public float despawnDistance;
    private bool despawndistset;

    [Header("Spawn Animation")]
    public bool allowSpawnRandomRotation = true;
    public float spawnTime = 0.3f;
    protected float spawnTimer;
    public Vector3 originalScale;
    public Color spawnColor = Color.white;
    public Vector3 spawnScale = Vector3.zero;
    protected bool particlesEnabled = true;
    protected bool movementMeshesEnabled = true;

    [Header("Death Animation")]
    public float deathTimer;
    [HideInInspector]
    public bool isDead;
    protected bool hasDoneDeathAnimation = false;
    protected bool hasDeductedItself = false;
    public AudioSource deathSound;

    public float resourceChance;
    public int resourcesToDrop;
    public float dropHullOrbChance;
    public float dropPowerOrbChance;
    public float dropBoostOrbChance;
    public float dropSurgeOrbChance;

    [Header("Death Effects")]
    public string despawnEffectTag = "enemyDespawn";
    public EffectsItem despawnEffect;
    public string deathEffectTag;
    public int deathEffectEmit;
    protected EffectsItem deathEffect;
    public string debrisEffectString;
    private EffectsItem debrisEffect;

    [Header("Weapon Targetting")]
    public int baseTurretTargetting;
    public float baseturretDamage;

    [Header("Debugging Only Weapon Targetting")]
    public int turretTargetting;
    public float turretDamage;

    [Header("Projectile")]
    public float damageMultiplier = 1f;
    public float timeBetweenShots = 2f;
    /// <summary>
    /// Shared index into firePositions, fireParticlePositions and fireAnimation, so those arrays
    /// must be at least as long as firePositions.
    /// </summary>
    protected int currentFirePosition;
    public float[] multiShotTimers;
    public Transform[] firePositions;
    public Transform[] fireParticlePositions;
    public Animator[] fireAnimation;
    public string fireParticleTag;
    public bool forceEmitType;
    protected EffectsItem fireParticleGlobal;
    public int fireParticleCount;
    public int projectileQuantity;
    public bool delayShot;
    public float shotDelayTime;
    protected float shotDelayTimer;
    public bool emitMuzzleEffectOnDelay;
    public bool stopMovementOnDelayFire;
    protected bool isFiring;

    [Header("Fixed turrets")]
    public FixedEnemyTurret[] turrets;

    [HideInInspector]
    public float shotTimer;
    [HideInInspector]
    public Transform transformCache;
    [HideInInspector]
    public GameObject goCache;
    protected Rigidbody rb;
    [HideInInspector]
    public bool isSpawning;
    [HideInInspector]
    public ThreatWave threatWave;
    private Vector3 waveScale;
    private Color waveColor;
    /// <summary>
    /// Set by SpawnSpec or SpawnBaseSpec and read by OnEnable when it computes starting health.
    /// </summary>
    private float waveHealthMultiplier = 1f;

    private float angularDragCache;
    private float dragCache;
    [HideInInspector]
    public bool stunnedMovement;
    [HideInInspector]
    public bool isStunned;
    private AIPathAgent pathAgent;
    /// <summary>
    /// Guards the one-time capture of the rigidbody's drag values, so stun and chill, which zero
    /// angular drag, can restore the originals.
    /// </summary>
    protected bool baseStunValuesSet;

    [Header("Lightning Turret Data")]
    public float lightningResistancePerSecond = 1f;
    public float lightningSplitThreshold = 2f;

    [Header("Temporal adjustments")]
    public float temporalAdjustment = 0.5f;
    public bool canBeSlowed = true;
    public bool isSlowed;
    public float originalSpeed;
    public float originalMaxLookAtRotationDelta;

    [Header("Chill")]
    public bool isChilled;
    public float chillAmount;
    public float chillThresh = 5f;
    public float chillMax = 10f;
    public float chillReturnRate = 0.5f;
    public float chillEffectIntMin = 0.05f;
    public float chillEffectIntMax = 0.3f;
    public string chillPartialEffectTag = "chilledEnemy";
    public string chillFullEffectTag = "frozenEnemy";
    private EffectsItem chillPartialEffect;
    private EffectsItem chillFullEffect;
    private float chillEffectTimer;
    private Vector3 effectLocation;

    /// <summary>
    /// Per-DamageType multipliers indexed by the enum's integer value, filled in Awake from
    /// damageMultipliers.
    /// </summary>
    protected float[] damageWeakness;
    private bool blockinc;
    protected bool hasFleed;
    protected bool isFleeing;
    protected float sqrFleeDistance;
    protected AIPathAgent aiAgent;

    [Header("AI Target Prediction")]
    public bool usePrediction;
    [Tooltip("How far to predict the distance ahead of the target. Lower values indicate less distance should be predicated")]
    public float targetDistPrediction = 20f;
    [Tooltip("Multiplier for predicting the look ahead distance")]
    public float targetDistPredictionMult = 20f;

    [Header("AI Fleeing")]
    public float fleePercentage;
    public float fleeDistance = 12f;
    private float fleeDistanceCache;

    [Header("AI Stats")]
    public float firingRange;
    protected float sqrFiringRange;
    public LayerMask blockingLayer;
    public LayerMask shipLayer;

    [Header("AI In Range Values")]
    public float rotationEpsilon = 0.5f;
    [Tooltip("The maximum number of angles the agent can rotate in a single tick")]
    public float maxLookAtRotationDelta = 1f;

    protected Ray rayCache;
    protected Quaternion rotationTarget;
    private Vector3 targetPosition;
    private float distance;
    private float speedt;
    private float futurePrediction;
    private Vector3 prevTargetPosition;
    private float startRotation;
    private float spawnRotation;
    protected Vector3 lastHitLocation;
    private BaseProjectile bpcache;

    public abstract void ApplyTemporalField(float time, float amount);
    public abstract void UndoTemporalField();
    public abstract void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage);

    /// <summary>
    /// Pushes the same multipliers to every fixed turret first, then applies them here.
    /// damageMultiplier is only overwritten when damageMulti is not 1, so a multiplier of 1 keeps
    /// whatever value was already set.
    /// </summary>
    public void SetMultipliers(float damageMulti, float healthMulti, float speedMulti)
    {
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].SetMultipliers(damageMulti, healthMulti, speedMulti);
        }
        if (damageMulti != 1f)
        {
            damageMultiplier = damageMulti;
        }
        healthMultiplier = healthMulti;
        // Health is rebuilt from startHealth rather than scaled from the current value. For
        // example, startHealth 100, level multiplier 1.2, wave multiplier 1 and healthMulti 2 give
        // 240.
        if (healthMulti != 1f)
        {
            health = startHealth * LevelController.levelcontroller.enemyHealthMultiplier * waveHealthMultiplier * healthMulti;
        }
        if (speedMulti != 1f && GetComponent<AIPathAgent>() != null)
        {
            // baseSpeed is captured from the path agent the first time so repeated calls scale
            // from the same base: baseSpeed 4 with speedMulti 1.5 gives 6, not a compounded value.
            if (baseSpeed == 0f)
            {
                baseSpeed = GetComponent<AIPathAgent>().speed;
            }
            GetComponent<AIPathAgent>().speed = baseSpeed * speedMulti;
        }
        // originalSpeed is refreshed after scaling so that undoing a temporal slow returns to the
        // multiplied speed.
        if (GetComponent<AIPathAgent>() != null)
        {
            originalSpeed = GetComponent<AIPathAgent>().speed;
        }
        if (originalMaxLookAtRotationDelta == 0f)
        {
            originalMaxLookAtRotationDelta = maxLookAtRotationDelta;
        }
    }

    /// <summary>
    /// Runs every time a pooled enemy is reactivated, so it must put back every piece of per-life
    /// state: health, shield, turret targeting, meshes, collider and status effects.
    /// </summary>
    public virtual void OnEnable()
    {
        if (goCache == null)
        {
            goCache = gameObject;
        }
        spawnTimer = 0f;
        isDead = false;
        if (LevelController.levelcontroller != null)
        {
            // Health is only set when a LevelController exists; otherwise the value from the
            // previous life or the inspector remains.
            health = startHealth * LevelController.levelcontroller.enemyHealthMultiplier * waveHealthMultiplier;
        }
        shield = startShield;
        if (originalSpeed == 0f && GetComponent<AIPathAgent>() != null)
        {
            originalSpeed = GetComponent<AIPathAgent>().speed;
        }
        if (originalMaxLookAtRotationDelta == 0f)
        {
            originalMaxLookAtRotationDelta = maxLookAtRotationDelta;
        }
        hasDeductedItself = false;
        if (allowSpawnRandomRotation)
        {
            transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up);
            // startRotation and spawnRotation feed the spin applied in Update while isSpawning is
            // true.
            startRotation = transform.rotation.y * Mathf.Rad2Deg;
            spawnRotation = UnityEngine.Random.Range(5, 10);
        }
        turretTargetting = baseTurretTargetting;
        turretDamage = baseturretDamage;
        transformCache = transform;
        hasDoneDeathAnimation = false;
        currentFirePosition = 0;
        foreach (MeshRenderer mesh in modelMeshes)
        {
            if (mesh != null)
            {
                mesh.enabled = true;
            }
        }
        EnableMovementMeshes();
        if (collider != null)
        {
            collider.enabled = true;
        }
        if (deathSound != null)
        {
            deathSound.Stop();
        }
        // Squared only once because OnEnable runs on each reuse. A despawnDistance of 50 becomes
        // 2500 and stays 2500.
        if (!despawndistset)
        {
            despawnDistance = Mathf.Pow(despawnDistance, 2f);
            despawndistset = true;
        }
        if (rb != null && !baseStunValuesSet)
        {
            angularDragCache = rb.angularDrag;
            dragCache = rb.drag;
            baseStunValuesSet = true;
        }
        pathAgent = GetComponent<AIPathAgent>();
        // Clears stun, slow and chill left over from the previous life of a pooled object.
        if (isStunned || stunnedMovement)
        {
            UndoStun();
        }
        if (isSlowed)
        {
            UndoTemporalField();
        }
        if (chillAmount > 0f)
        {
            RemoveChill();
        }
        isFiring = false;
        shotDelayTimer = 0f;
    }

    /// <summary>
    /// Resolves each effect from its tag once. A reused object keeps the resolved effects because
    /// each lookup is skipped when the field is already set.
    /// </summary>
    public virtual void Start()
    {
        if (deathEffect == null && deathEffectTag != string.Empty)
        {
            deathEffect = EffectsController.effectscontroller.GetParticleByID(deathEffectTag);
        }
        if (debrisEffect == null && debrisEffectString != string.Empty)
        {
            debrisEffect = EffectsController.effectscontroller.GetParticleByID(debrisEffectString);
        }
        if (fireParticleGlobal == null && fireParticleTag != string.Empty)
        {
            fireParticleGlobal = EffectsController.effectscontroller.GetParticleByID(fireParticleTag);
        }
        if (despawnEffect == null && despawnEffectTag != string.Empty)
        {
            despawnEffect = EffectsController.effectscontroller.GetParticleByID(despawnEffectTag);
        }
        if (chillPartialEffect == null && chillPartialEffectTag != string.Empty)
        {
            chillPartialEffect = EffectsController.effectscontroller.GetParticleByID(chillPartialEffectTag);
        }
        if (chillFullEffect == null && chillFullEffectTag != string.Empty)
        {
            chillFullEffect = EffectsController.effectscontroller.GetParticleByID(chillFullEffectTag);
        }
    }

    /// <summary>
    /// Prop items are deregistered from WeaponControl and destroyed outright; all others are
    /// deactivated so the pool can reuse them. CancelInvoke drops any pending UndoStun or Destroy
    /// call.
    /// </summary>
    private void Destroy()
    {
        RemoveBleeders();
        if (propItem)
        {
            WeaponControl.weaponcontrol.DeRegisterEnemy(this);
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
        gameObject.SetActive(false);
        CancelInvoke();
    }

    private void OnDisable()
    {
        RemoveBleeders();
    }

    /// <summary>
    /// A stunMultiplier of 0 makes the enemy immune. Cancelling the pending UndoStun first means a
    /// new stun restarts the timer instead of an older, shorter one ending it early.
    /// </summary>
    public void ApplyStun(float time)
    {
        if (stunMultiplier == 0f)
        {
            return;
        }
        CancelInvoke("UndoStun");
        isStunned = true;
        if (rb != null)
        {
            // Zero angular drag lets the random torque keep the enemy spinning until UndoStun
            // restores the cached drag.
            rb.angularDrag = 0f;
            rb.drag = dragCache;
            rb.AddTorque(UnityEngine.Random.insideUnitSphere * 150f * rb.mass);
        }
        // stunnedMovement records that the stun itself turned movement AI off, so UndoStun only
        // turns it back on in that case and leaves enemies whose ignoreMovementAI was already set
        // alone.
        if (!ignoreMovementAI)
        {
            ignoreMovementAI = true;
            stunnedMovement = true;
        }
        // Duration is scaled per enemy: time 2 with stunMultiplier 0.5 ends after 1 second.
        Invoke("UndoStun", time * stunMultiplier);
    }

    public void UndoStun()
    {
        CancelInvoke("UndoStun");
        // While chilled the stun is held, since chill shares the same spin and ignoreMovementAI
        // state; ReduceChill calls this again once chill falls below the threshold.
        if (isChilled)
        {
            return;
        }
        if (stunnedMovement)
        {
            ignoreMovementAI = false;
        }
        isStunned = false;
        if (rb != null)
        {
            rb.angularDrag = angularDragCache;
            rb.drag = dragCache;
        }
    }

    /// <summary>
    /// Chill is only added while below chillMax, so one call can overshoot: at 9 of 10, adding 3
    /// gives 12.
    /// </summary>
    public void IncreaseChill(float amount)
    {
        if (chillAmount < chillMax)
        {
            chillAmount += amount;
        }
        // Crossing chillThresh freezes the enemy with the same spin and movement-AI switch-off as
        // a stun, but only once per freeze because of the isChilled check.
        if (chillAmount > chillThresh && !isChilled)
        {
            if (rb != null)
            {
                rb.angularDrag = 0f;
                rb.drag = dragCache;
                rb.AddTorque(UnityEngine.Random.insideUnitSphere * 150f * rb.mass);
            }
            if (!ignoreMovementAI)
            {
                ignoreMovementAI = true;
            }
            isChilled = true;
        }
    }

    public void RemoveChill()
    {
        chillAmount = 0f;
    }

    /// <summary>
    /// Called every frame from Update. Chill decays by chillReturnRate per second: at 0.5 per
    /// second, falling from 10 to below a threshold of 5 takes about 10 seconds.
    /// </summary>
    public void ReduceChill()
    {
        if (chillAmount > 0f)
        {
            chillAmount -= chillReturnRate * Time.deltaTime;
        }
        if (chillAmount < chillThresh && isChilled)
        {
            isChilled = false;
            // Setting stunnedMovement before UndoStun makes it switch movement AI back on, undoing
            // the switch-off done in IncreaseChill.
            if (!stunnedMovement)
            {
                stunnedMovement = true;
                UndoStun();
            }
        }
    }

    public void NetflixAndChill()
    {
    }

    /// <summary>
    /// Emits one chill particle per interval, and the interval shrinks as chill grows. Both effects
    /// must have resolved in Start, and collider must be set.
    /// </summary>
    public void OutputChillEffects()
    {
        if (chillAmount > 0f && chillFullEffect != null && chillPartialEffect != null)
        {
            if (chillEffectTimer > 0f)
            {
                chillEffectTimer -= Time.deltaTime;
            }
            else
            {
                // Interval is lerped from max to min by chill fraction: chill 5 of 10 with 0.3 and
                // 0.05 gives 0.175 seconds.
                chillEffectTimer = Mathf.Lerp(chillEffectIntMax, chillEffectIntMin, chillAmount / chillMax);
                // The bounds point closest to a random point 100 units away lands roughly at a
                // random spot on the collider's surface.
                effectLocation = collider.ClosestPointOnBounds(transformCache.position + UnityEngine.Random.onUnitSphere * 100f);
                if (chillAmount > chillThresh)
                {
                    chillFullEffect.Emit(effectLocation, Vector3.up, 1, true);
                }
                else
                {
                    chillPartialEffect.Emit(effectLocation, Vector3.up, 1, true);
                }
            }
        }
    }

    /// <summary>
    /// Also reports death when health has reached zero before Update has set isDead.
    /// </summary>
    public bool IsDead()
    {
        return isDead || health <= 0f;
    }

    /// <summary>
    /// Types missing from damageMultipliers keep 0, which DamageMultiplier treats as 1. If a type
    /// is listed twice, the later entry wins.
    /// </summary>
    public virtual void Awake()
    {
        damageWeakness = new float[Enum.GetNames(typeof(DamageType)).Length];
        Array.Clear(damageWeakness, 0, damageWeakness.Length);
        foreach (EnemyWeakness weakness in damageMultipliers)
        {
            damageWeakness[(int)weakness.typeOfDamage] = weakness.damageBonus;
        }
        if (isSlowed)
        {
            UndoTemporalField();
        }
        if (chillAmount > 0f)
        {
            RemoveChill();
        }
    }

    /// <summary>
    /// While spawning, animates scale and spin until spawnTime passes. Afterwards it ticks chill,
    /// the shot timer, death and the out-of-range check.
    /// </summary>
    public virtual void Update()
    {
        if (isSpawning && Time.timeScale > 0f)
        {
            spawnTimer += Time.deltaTime;
            if (spawnTime > 0f)
            {
                // Vector3.Lerp clamps its factor, so once spawnTimer passes spawnTime the scale
                // holds at waveScale.
                transform.localScale = Vector3.Lerp(spawnScale, waveScale, spawnTimer / spawnTime);
            }
            // Spin angle grows with time: spawnRotation 5 over a 0.3 second spawn adds 5 × 0.3 ×
            // 75 = 112.5 degrees to the start angle.
            rb.rotation = Quaternion.AngleAxis(startRotation + spawnRotation * spawnTimer * 75f, Vector3.up);
            if (spawnTimer > spawnTime)
            {
                isSpawning = false;
                // A zero waveScale means neither SpawnSpec nor SpawnBaseSpec was called, so the
                // prefab's originalScale is used.
                if (waveScale == Vector3.zero)
                {
                    transform.localScale = originalScale;
                }
                else
                {
                    transform.localScale = waveScale;
                }
                // Registration with EnemyController happens only once the spawn-in is finished.
                EnemyController.control.Register(this);
                if (isStunned || stunnedMovement)
                {
                    UndoStun();
                }
                if (isSlowed)
                {
                    UndoTemporalField();
                }
                if (chillAmount > 0f)
                {
                    RemoveChill();
                }
            }
        }
        if (!isSpawning)
        {
            ReduceChill();
            OutputChillEffects();
            // The shot timer stops during story sequences and once it reaches timeBetweenShots.
            // Being chilled resets it to zero, and a temporal slow scales its rate by
            // temporalAdjustment.
            if (!StoryController.controller.BusyWithStory() && shotTimer < timeBetweenShots)
            {
                if (isChilled)
                {
                    shotTimer = 0f;
                }
                else if (isSlowed)
                {
                    shotTimer += Time.deltaTime * temporalAdjustment;
                }
                else
                {
                    shotTimer += Time.deltaTime;
                }
            }
            if (health <= 0f)
            {
                isDead = true;
            }
            // hasDeductedItself, set in Despawn, makes the kill report and drops happen once; the
            // object is removed after deathTimer seconds.
            if (isDead && !hasDeductedItself)
            {
                Despawn();
                Invoke("Destroy", deathTimer);
            }
            // Enemies that stray past despawnDistance are moved to a fresh spawn point instead of
            // removed. The check is skipped while stunned or chilled.
            if (!ignoreMovementAI)
            {
                if ((SetStaticShipObject.shipTransformCache.position - transformCache.position).sqrMagnitude > despawnDistance)
                {
                    Reposition();
                }
            }
        }
        // The death visuals run once per life, guarded by hasDoneDeathAnimation, which OnEnable
        // resets.
        if (isDead && !hasDoneDeathAnimation)
        {
            // A pending UndoStun is cancelled so it cannot change drag or movement AI on a dead
            // enemy.
            CancelInvoke("UndoStun");
            DisableMeshes();
            DisableMovementMeshes();
            BlowUpTurrets();
            if (icon != null)
            {
                icon.SetActive(false);
            }
            if (collider != null)
            {
                collider.enabled = false;
            }
            if (deathEffect != null)
            {
                deathEffect.Emit(transformCache.position, transformCache.forward, deathEffectEmit, true);
            }
            hasDoneDeathAnimation = true;
            if (deathSound != null)
            {
                deathSound.Play();
            }
            if (EndlessController.instance != null && EndlessController.instance.insideEndless)
            {
                EndlessController.instance.lastKilledLocation = transformCache.position;
            }
        }
    }

    public void BlowUpTurrets()
    {
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].health = 0f;
        }
    }

    private void Reposition()
    {
        transformCache.position = ThreatSpawn.spawncontrol.RequestNewPosition();
    }

    /// <summary>
    /// Kill path: clears status effects, reports the death with startHealth, and lowers the owning
    /// wave's count or the spawner's tally. Prop items are not counted.
    /// </summary>
    private void Despawn()
    {
        if (isStunned || stunnedMovement)
        {
            UndoStun();
        }
        if (isSlowed)
        {
            UndoTemporalField();
        }
        if (chillAmount > 0f)
        {
            RemoveChill();
        }
        RemoveBleeders();
        CombatController.combatcontroller.RegisterEnemyDeath(typeOfEnemy, startHealth, transformCache.position);
        if (!propItem)
        {
            if (threatWave != null)
            {
                if (threatWave.currentEnemies > 0f)
                {
                    threatWave.currentEnemies--;
                }
            }
            else
            {
                ThreatSpawn.spawncontrol.deductEnemy(typeOfEnemy);
            }
        }
        hasDeductedItself = true;
        EnemyController.control.DeRegister(this);
        if (debrisEffect != null)
        {
            debrisEffect.Emit(transform.position, transform.forward, 1, true);
        }
        DropResources();
        DropOrb();
    }

    /// <summary>
    /// Active bleeder projectiles stuck in this enemy as children are destroyed, so they do not
    /// stay attached to a disabled or pooled object.
    /// </summary>
    public void RemoveBleeders()
    {
        BleederProjectile[] bleeders = GetComponentsInChildren<BleederProjectile>();
        for (int i = 0; i < bleeders.Length; i++)
        {
            if (bleeders[i].isActive())
            {
                ((BaseProjectile)bleeders[i]).Destroy();
            }
        }
    }

    /// <summary>
    /// Removes the enemy without counting it as a kill: no death report, wave count change or
    /// drops. The despawn effect only plays if it was still alive.
    /// </summary>
    public void QuietDespawn()
    {
        if (isStunned || stunnedMovement)
        {
            UndoStun();
        }
        if (isSlowed)
        {
            UndoTemporalField();
        }
        if (chillAmount > 0f)
        {
            RemoveChill();
        }
        RemoveBleeders();
        if (despawnEffect != null && !IsDead())
        {
            despawnEffect.Emit(transformCache.position, Vector3.up, 1, true);
        }
        EnemyController.control.DeRegister(this);
        if (icon != null)
        {
            icon.SetActive(false);
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
        Destroy();
    }

    private Vector3 RandomDropPosition()
    {
        // Scatters drops up to 0.3 units on x and z around the enemy, at a fixed height of 1.
        return new Vector3(transformCache.position.x + UnityEngine.Random.Range(-0.3f, 0.3f), 1f, transformCache.position.z + UnityEngine.Random.Range(-0.3f, 0.3f));
    }

    private void SpawnOrb(GameObject prefab)
    {
        Resource orb = UbhSingletonMonoBehavior<PoolManager>.instance.Get(prefab, true).GetComponent<Resource>();
        if (orb != null)
        {
            orb.Spawn(RandomDropPosition(), -1f);
        }
    }

    /// <summary>
    /// Each chance is rolled on its own against Random.value, so 0.25 gives a 25 percent drop, and
    /// several orb types can drop together. Spawn resets all chances to 0, so OrbChances must be
    /// called after Spawn.
    /// </summary>
    protected void DropOrb()
    {
        if (dropHullOrbChance != 0f && dropHullOrbChance > UnityEngine.Random.value)
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbHull);
        }
        if (dropPowerOrbChance != 0f && dropPowerOrbChance > UnityEngine.Random.value)
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbPower);
        }
        if (dropBoostOrbChance != 0f && dropBoostOrbChance > UnityEngine.Random.value)
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbBoost);
        }
        if (dropSurgeOrbChance != 0f && dropSurgeOrbChance > UnityEngine.Random.value)
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbSurge);
        }
        // Apart from the random rolls, CombatController can force an orb. Each forced drop is
        // reported back so that controller can update its own state.
        if (CombatController.combatcontroller.HealthOrbReady())
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbHull);
            CombatController.combatcontroller.HealthOrbDropped();
        }
        if (CombatController.combatcontroller.PowerOrbReady())
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbPower);
            CombatController.combatcontroller.PowerOrbDropped();
        }
        if (CombatController.combatcontroller.BoostOrbReady())
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbBoost);
            CombatController.combatcontroller.BoostOrbDropped();
        }
        if (CombatController.combatcontroller.SurgeOrbReady())
        {
            SpawnOrb(ResourcePool.resourcepool.prefabOrbSurge);
            CombatController.combatcontroller.SurgeOrbDropped();
        }
    }

    /// <summary>
    /// Splits the scrap into one piece per full 20000 plus one. For 45000: pieces = 2 + 1 = 3, each
    /// worth 15000 times scrapResourceMultiplier. It then zeroes resourcesToDrop so a second call
    /// drops nothing.
    /// </summary>
    protected void DropResources()
    {
        if (resourcesToDrop > 0)
        {
            Resource scrap = ResourcePool.resourcepool.GetResource(ResourceType.scrap);
            int pieces = resourcesToDrop / 20000;
            pieces++;
            for (int i = 0; i < pieces; i++)
            {
                if (scrap != null)
                {
                    scrap.Spawn(RandomDropPosition(), -1f);
                    scrap.Value = Convert.ToInt32(resourcesToDrop / pieces * LevelController.levelcontroller.scrapResourceMultiplier);
                }
                // A new pooled resource is fetched after each spawn so every piece is a separate
                // object.
                scrap = ResourcePool.resourcepool.GetResource(ResourceType.scrap);
            }
            resourcesToDrop = 0;
        }
    }

    protected Quaternion RotationTarget()
    {
        Vector3 direction = SetStaticShipObject.shipTransformCache.position - transformCache.position;
        // Flattening y keeps the rotation to yaw only; RotationTargetWithY below keeps the pitch.
        direction.y = 0f;
        return Quaternion.LookRotation(direction);
    }

    protected Quaternion RotationTargetWithY()
    {
        Vector3 direction = SetStaticShipObject.shipTransformCache.position - transformCache.position;
        return Quaternion.LookRotation(direction);
    }

    /// <summary>
    /// Runs at most once per enemy because of hasFleed. In endless mode the health threshold and
    /// the flee distance are both halved from the cached original: fleePercentage 0.4 means fleeing
    /// below 20 percent health to a distance of 6 instead of 12.
    /// </summary>
    protected void CheckFlee()
    {
        if (!hasFleed)
        {
            if (EndlessController.instance != null && EndlessController.instance.insideEndless)
            {
                if (fleeDistanceCache == 0f)
                {
                    fleeDistanceCache = fleeDistance;
                }
                if (health / startHealth < fleePercentage / 2f)
                {
                    fleeDistance = fleeDistanceCache / 2f;
                    sqrFleeDistance = Mathf.Pow(fleeDistance, 2f);
                    isFleeing = true;
                    hasFleed = true;
                }
            }
            else if (health / startHealth < fleePercentage)
            {
                isFleeing = true;
                hasFleed = true;
            }
        }
    }

    /// <summary>
    /// Stops fleeing once farther than the flee distance. Otherwise it heads for a point
    /// fleeDistance farther along the line from the ship through the enemy.
    /// </summary>
    protected void Flee()
    {
        Vector3 away = transformCache.position - SetStaticShipObject.shipTransformCache.position;
        if (away.sqrMagnitude > sqrFleeDistance)
        {
            isFleeing = false;
            return;
        }
        if (!aiAgent.enabled)
        {
            aiAgent.enabled = true;
        }
        SetDestination(transformCache.position + (transformCache.position - SetStaticShipObject.shipTransformCache.position).normalized * fleeDistance);
    }

    /// <summary>
    /// Leads the ship by its movement since the previous call, times a factor. With
    /// targetDistPrediction 20 and distance 100, an agent speed up to 5 gives a factor of 20. At
    /// the clamped maximum of 6 the factor is 100 / 6 × 20 ≈ 333.
    /// </summary>
    protected Vector3 TrackTarget()
    {
        distance = (SetStaticShipObject.shipTransformCache.position - transform.position).magnitude;
        speedt = Mathf.Clamp(aiAgent.Velocity().magnitude, 0f, 6f);
        futurePrediction = 0f;
        if (speedt <= distance / targetDistPrediction)
        {
            futurePrediction = targetDistPrediction;
        }
        else
        {
            futurePrediction = distance / speedt * targetDistPredictionMult;
        }
        prevTargetPosition = targetPosition;
        targetPosition = SetStaticShipObject.shipTransformCache.position;
        return targetPosition + (targetPosition - prevTargetPosition) * futurePrediction;
    }

    /// <summary>
    /// Moves the path agent's target only when it changes and CombatController allows tracking. It
    /// always returns true.
    /// </summary>
    protected bool SetDestination(Vector3 target)
    {
        if (aiAgent.target.position != target && CombatController.combatcontroller.CanEnemyTrack())
        {
            aiAgent.target.position = target;
        }
        return true;
    }

    protected void DisableMeshes()
    {
        foreach (MeshRenderer mesh in modelMeshes)
        {
            mesh.enabled = false;
        }
    }

    protected void DisableMovementMeshes()
    {
        foreach (GameObject mesh in movementMeshes)
        {
            mesh.SetActive(false);
        }
        movementMeshesEnabled = false;
    }

    protected void EnableMovementMeshes()
    {
        foreach (GameObject mesh in movementMeshes)
        {
            mesh.SetActive(true);
        }
        movementMeshesEnabled = true;
    }

    /// <summary>
    /// Passes rigidbody speed to every initialized movement animator; uninitialized ones are
    /// skipped.
    /// </summary>
    protected void SetMovementAnimationSpeed()
    {
        float speed = rb.velocity.magnitude;
        foreach (Animator animator in movementAnimations)
        {
            if (animator.isInitialized)
            {
                animator.SetFloat(hashName, speed);
            }
        }
    }

    public Rigidbody rigidbody()
    {
        return rb;
    }

    public void SpawnBaseSpec()
    {
        waveScale = originalScale;
        waveColor = spawnColor;
        waveHealthMultiplier = 1f;
    }

    /// <summary>
    /// SetActive comes first and triggers OnEnable, which reads waveHealthMultiplier, so SpawnSpec
    /// or SpawnBaseSpec must be called before Spawn. threatWave is cleared for the caller to set
    /// afterwards.
    /// </summary>
    public void Spawn(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
        isSpawning = true;
        transform.localScale = spawnScale;
        threatWave = null;
        if (icon != null)
        {
            icon.SetActive(true);
        }
        transform.localScale = spawnScale;
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].Spawn(turrets[i].transform.position);
        }
        dropBoostOrbChance = 0f;
        dropHullOrbChance = 0f;
        dropPowerOrbChance = 0f;
        dropSurgeOrbChance = 0f;
    }

    public void OrbChances(float hullOrb, float powerOrb, float boostOrb, float surgeOrb)
    {
        dropHullOrbChance = hullOrb;
        dropPowerOrbChance = powerOrb;
        dropBoostOrbChance = boostOrb;
        dropSurgeOrbChance = surgeOrb;
    }

    public void SpawnSpec(Color tColor, float tScale, float tHealth)
    {
        waveScale = originalScale * tScale;
        waveColor = tColor;
        waveHealthMultiplier = tHealth;
    }

    /// <summary>
    /// Treats both 0 (not listed) and 1 as neutral, so only real weaknesses or resistances change
    /// damage.
    /// </summary>
    protected float DamageMultiplier(int val)
    {
        if (damageWeakness[val] == 1f || damageWeakness[val] == 0f)
        {
            return 1f;
        }
        return damageWeakness[val];
    }

    /// <summary>
    /// Advances before returning, so with three positions, calls starting from 0 return indices 1,
    /// 2, 0, 1 and so on. The particle and animator getters below use the index this leaves.
    /// </summary>
    protected Transform nextFirePosition()
    {
        if (currentFirePosition + 1 > firePositions.Length - 1)
        {
            currentFirePosition = 0;
        }
        else
        {
            currentFirePosition++;
        }
        return firePositions[currentFirePosition];
    }

    protected Transform currentFireParticlePosition()
    {
        return fireParticlePositions[currentFirePosition];
    }

    protected Animator currentFireAnimator()
    {
        return fireAnimation[currentFirePosition];
    }

    /// <summary>
    /// Only live enemies react to player projectiles. lastHitLocation is set before ValidHit so it
    /// is already current during that call. Projectiles whose collider sits on a child are found
    /// through the parent.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "PlayerProjectile" && !isDead)
        {
            bpcache = col.gameObject.GetComponent<BaseProjectile>();
            lastHitLocation = col.ClosestPointOnBounds(transformCache.position);
            if (bpcache != null)
            {
                bpcache.ValidHit(this);
            }
            else
            {
                bpcache = col.gameObject.GetComponentInParent<BaseProjectile>();
                bpcache.ValidHit(this);
            }
        }
    }

    /// <summary>
    /// Impulse mode applies the force at once, so heavier rigidbodies move less for the same
    /// amount.
    /// </summary>
    public void ApplyForce(float amount, Vector3 direction)
    {
        if (rigidbody() != null)
        {
            rigidbody().AddForce(direction * amount, ForceMode.Impulse);
        }
    }
}
