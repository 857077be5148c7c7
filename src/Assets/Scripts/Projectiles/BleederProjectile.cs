/*
 * Fires a pooled spike that flies straight until it hits an enemy, then parents itself to that
 * enemy. It damages the enemy every frame at a rate that ramps up to damage per second, until the
 * enemy dies or the lifetime runs out. Start records the spike's original parent. OnEnable,
 * OnDisable and Destroy restore that parent, so a reused spike does not keep following an earlier
 * target. validHit switches Update from the flight phase to the bleeding phase.
 */
using UnityEngine;

public class BleederProjectile : BaseProjectile 
{

    public GameObject model;

    public string despawnEffectTag;
    private EffectsItem despawnEffect;    

    public float bleedEffectInterval;
    private float bleedEffectTimer;
    public Transform bleedEffectLocation;

    public Transform trailEffectLocation;

    public string bleedEffectTag;
    private EffectsItem bleedEffect;

    public string trailEffectTag;
    private EffectsItem trailEffect;

    public GameObject spikeModel;

    // Parenting
    private BaseEnemy currentEnemy;
    /// <summary>
    /// Parent captured once in Start and restored whenever the spike is reset.
    /// </summary>
    private Transform originalParent;

    private float currentDamage = 0;
    public float damageRampTime = 1.0f;

    public override void Fire(Vector3 target)
    {
        // Keeps the current position and only turns toward the target.
        vecTarget = target;
        gameObject.SetActive(true);
        transform.LookAt(target);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public override void Fire(GameObject target)
    {
        throw new System.NotImplementedException();
    }

    public override void Fire(GameObject target, Vector3 start, Quaternion rotation)
    {
        throw new System.NotImplementedException();
    }

    void Start()
    {

        base.Start();

        originalParent = transform.parent;

        // Particles
        if(bleedEffect == null && bleedEffectTag != string.Empty) {
            bleedEffect = EffectsController.effectscontroller.GetParticleByID(bleedEffectTag);
        }

        if(despawnEffect == null && despawnEffectTag != string.Empty) {
            despawnEffect = EffectsController.effectscontroller.GetParticleByID(despawnEffectTag);
        }
        
        if(trailEffect == null && trailEffectTag != string.Empty) {
            trailEffect = EffectsController.effectscontroller.GetParticleByID(trailEffectTag);
        }

        speed *= LootboxController.instance.GetBonusValue(LootboxBonusType.BleederProjectileSpeed);
    }

    void OnEnable() {
        base.OnEnable();
        if(model.activeInHierarchy == false) {
            model.SetActive(true);
        }

        if (transform.parent != originalParent)
        {
            transform.parent = originalParent;
        }

        currentEnemy = null;
        // Reset so that each attachment starts its damage ramp from zero.
        currentDamage = 0;
        spikeModel.SetActive(false);
        
    }

    public override void ValidHit(BaseEnemy enemy)
    {
        // Only the first enemy hit is bled. Later contacts are ignored.
        if(!validHit) {
            validHit = true;
            currentEnemy = enemy;
            
            if(hitEffect!= null) {
                hitEffect.Emit(bleedEffectLocation.position, bleedEffectLocation.forward, 1, true);
            }

            // Parenting to the enemy makes the spike move with it while bleeding.
            transformCache.parent = currentEnemy.transformCache;
            spikeModel.SetActive(true);
            CancelInvoke();
            // Restarts the lifetime, so the bleed lasts LifeTime times bonusRange from the moment
            // of impact rather than from launch.
            Invoke("Destroy", LifeTime * bonusRange);
            
        }
    }

    public override void ValidHit()
    {
        validHit = true;
    }

    void Update()
    {
        if(!validHit) {
            transformCache.position += transformCache.forward * Time.deltaTime * speed;
            trailEffect.Emit(trailEffectLocation.position, trailEffectLocation.forward, 1, true);
        }
        if(validHit && currentEnemy != null && currentEnemy.IsDead() == false)
        {
            
            // Adjust damage
            if (currentDamage < damage)
            {
                // Example: damage 10 with damageRampTime 1 raises currentDamage by 5 in half a
                // second. It can overshoot damage by one frame's step.
                currentDamage += damage * (Time.deltaTime / damageRampTime);
            }

            bleedEffectTimer -= Time.deltaTime;
            // Scaling by deltaTime makes currentDamage a per-second rate that does not depend on
            // frame rate.
            currentEnemy.DoDamage(this, currentDamage * Time.deltaTime * bonusDamage, typeOfDamage);
            // A timer at or below zero emits at once, then waits bleedEffectInterval between bleed
            // effects.
            if(bleedEffectTimer <= 0)
            {
                bleedEffectTimer = bleedEffectInterval;
                if(bleedEffect != null) {
                    bleedEffect.Emit(bleedEffectLocation.position, bleedEffectLocation.forward, 1, true);
                }
            }
        }
        if(validHit && currentEnemy.IsDead())
        {
            Destroy();
        }
    }

    void OnDisable()
    {
        CancelInvoke();
        currentEnemy = null;
        // Restoring the parent is deferred through ReAttach after a short delay instead of being
        // done during the disable.
        Invoke("ReAttach", 0.05F);
    }

    void ReAttach()
    {
        transform.parent = originalParent;
    }

    void Destroy()
    {
        CancelInvoke();
        currentEnemy = null;
        Invoke("ReAttach", 0.05F);
        if(despawnEffect != null) {
            despawnEffect.Emit(transformCache.position, Vector3.up, 1, false);
        }
        // Checked because Destroy can run both from the lifetime Invoke and from Update.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
