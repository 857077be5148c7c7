using UnityEngine;

public class AOEFixedEnemyTurret : FixedEnemyTurret
{
    //AOE Settings

    [Header("AOE Turret Settings")]
    public bool useFiringEffect;
    public bool useFiringEffectSound;
    public float effectEmitTime;
    private float effectEmitTimer;

    public bool useFiringParticleSystem;
    public ParticleSystem fireParticleSystem;

    public bool useLoopedSound;

    public float activationTimeWhenFiring;
    private float activationTimer;

    public float aoeRange;
    public float damagePerSecond;
    private bool aoeActive;

    public string hitEffectString;
    private EffectsItem hitEffect;

    [Header("Damage Curve")]
    public bool useDamageCurve;
    public AnimationCurve damageCurve;
    private float damageCache;

    [Tooltip("Original effect range at 2")]public float aoeScaler = 1;

    void Start()
    {
        base.Start();
        hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectString);

        if (fireParticleSystem != null)
        {
            fireParticleSystem.transform.localScale = fireParticleSystem.transform.localScale * aoeScaler;
        }
    }

    //Keep it fired up
    void Update()
    {
        base.Update();

        //Entered the range or the proximity effect is active (i.e it's still doing AOE for a little bit after swim away) + it reloaded
        //We activate it for X seconds anyway, even if the player leaves the proximity zone.
        if (goodToFire || (aoeActive && canFire))
        {
            //Reset when we start firing. Reset all these.
            if (!aoeActive)
            {
                aoeActive = true;
                activationTimer = 0;
                damageCache = 0;
                effectEmitTimer = effectEmitTime;

                //Start up the particle system, if needed.
                if (useFiringParticleSystem)
                {
                    fireParticleSystem.Play();
                }

                //Start up the looped sound
                if (useLoopedSound && fireSound != null && !fireSound.isPlaying)
                {
                    fireSound.Play();
                }
            }


            //Stop the shotTimer, i.e it keeps firing forever
            shotTimer = 0;

            //Finally tick the active timer
            activationTimer += Time.deltaTime;
            if (activationTimer > activationTimeWhenFiring)
            {
                aoeActive = false;
            }

            //So long as the player is in the AOE range, do some damage!
            Vector3 pos = transformCache.position;
            if (Physics.CheckSphere(new Vector3(pos.x, 0, transformCache.position.z), aoeRange * aoeScaler, shipLayer, QueryTriggerInteraction.Ignore))
            {
                if (!useDamageCurve)
                {
                    damageCache += (damagePerSecond * Time.deltaTime) * damageMultiplier;
                }
                else
                {
                    damageCache += (damagePerSecond * damageCurve.Evaluate(activationTimer / activationTimeWhenFiring)) * Time.deltaTime * damageMultiplier;
                }

                int damageToDo = (int)damageCache;
                damageCache -= damageToDo;
    
                CombatController.combatcontroller.deductHealth(damageToDo, SetStaticShipObject.shipTransformCache.position, false);
                if (hitEffect != null)
                {
                    hitEffect.Emit(SetStaticShipObject.shipTransformCache.position, SetStaticShipObject.shipTransformCache.position - transformCache.position, 1, true);
                }
            }

            //Emit the firing effect
            if (useFiringEffect)
            {
                effectEmitTimer += Time.deltaTime;
                if (effectEmitTimer > effectEmitTime)
                {
                    if (fireParticleGlobal != null)
                    {
                        effectEmitTimer = 0;
                        nextFirePosition();
                        fireParticleGlobal.Emit(firePositions[currentFirePosition].position, firePositions[currentFirePosition].forward, 1, useFiringEffectSound);
                    }
                }
            }
        }
        else
        {
            if (useFiringParticleSystem && fireParticleSystem != null && fireParticleSystem.isPlaying)
            {
                fireParticleSystem.Stop();
            }

            if (fireSound != null && fireSound.isPlaying)
            {
                fireSound.Stop();
            }

            activationTimer = 0;
            aoeActive = false;
        }
    }
}
