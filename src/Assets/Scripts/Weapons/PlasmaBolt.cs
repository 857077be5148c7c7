/*
 * A bolt that first sits at its launcher's position and rotation for TurretHoldTime, then flies
 * straight forward until it hits. It emits a travel effect every few frames. Fire(Transform) sets
 * the launcher, resets the hold timer and starts the lifetime timer. A hit damages only the first
 * enemy, plays the hit effect and deactivates after despawnTimer.
 */
using UnityEngine;

public class PlasmaBolt : BaseProjectile {

    [Header("Sound Effect Settings")]
    public AudioSource plasmaLaunch, plasmaTravelLoop;
    [Range(0, 1)]
    public float volumeRangeMin, volumeRangeMax, pitchRangeMin, pitchRangeMax;
    public Transform particleHitPoint;
    public GameObject ball;
    public ParticleSystem sparks;
    public float TurretHoldTime = 0f;
    private float TurretHoldTimer = 0;
    private Transform launcherTransform;
    bool hasPlayedSound = false;


    
    public string travelEffectTag;
    protected EffectsItem travelEffect;
    protected int travelEffectEmitFrameCounter;
    public int travelEffectEmitFrameWait = 5;


    void OnEnable()
    {
        

        base.OnEnable();
        ball.SetActive(true);

        // The travel effect is looked up once and kept across reuse. With no tag, travelEffect
        // stays unset and Update skips emitting.
        if (travelEffectTag != string.Empty)
        {
            if (travelEffect == null)
            {
                travelEffect = EffectsController.effectscontroller.GetParticleByID(travelEffectTag);
            }
        }
    }

    void Update()
    {
        // During the hold the bolt follows the launcher each frame. With TurretHoldTime 0 this
        // branch never runs and launcherTransform is not read. Hold time counts toward the
        // lifetime started in Fire.
        if (TurretHoldTimer < TurretHoldTime)
        {
            TurretHoldTimer += Time.deltaTime;
            transformCache.position = launcherTransform.position;
            transformCache.rotation = launcherTransform.rotation;
        }
        else if (!validHit)
        {
            if (travelEffect != null)
            {
                travelEffectEmitFrameCounter++;
                // Counted in frames, not seconds: with travelEffectEmitFrameWait 5 the effect
                // fires on every sixth frame, so its rate follows the frame rate.
                if (travelEffectEmitFrameWait < travelEffectEmitFrameCounter)
                {
                    travelEffect.Emit(transformCache.position, transformCache.forward, 1, true);
                    travelEffectEmitFrameCounter = 0;
                }

            }
            transformCache.position += transformCache.forward * Time.deltaTime * speed;

        }
    }

    void Destroy()
    {
        
        gameObject.SetActive(false);
        CancelInvoke();
        if (hitparticle != null)
        {
            hitparticle.SetActive(false);
        }
    }

    public override void ValidHit(BaseEnemy enemy)
    {
        quantiyHit++;
        // Only the first contact deals damage and hides the ball.
        if (quantiyHit == 1)

        {

            enemy.DoDamage(this, damage * bonusDamage, typeOfDamage);
            ValidHit();
            ball.SetActive(false);
        }


    }


    public override void ValidHit()
    {
        validHit = true;
        if (hitEffect != null)
        {
            hitEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
        }
        // Replaces the lifetime Destroy with the shorter despawn delay, which gives the hit effect
        // time to show.
        CancelInvoke();
        Invoke("Destroy", despawnTimer);

    }

    public void Fire(Transform lTransform)
    {
        gameObject.SetActive(true);
        launcherTransform = lTransform;
        transform.position = launcherTransform.position;
        transform.rotation = launcherTransform.rotation;
        TurretHoldTimer = 0;
        hasPlayedSound = false;
        Invoke("Destroy", LifeTime * bonusRange);
    
    }
}
