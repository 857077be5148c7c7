using UnityEngine;

public class MissileTurret : BaseWeapon {


    [Header("Animation Settings")]
    public Animator turretHead;
    public string fireAnimationString;

    [Header("Projectile and Effects Settings")]
    public WeaponType projectileType;        //Projectile type to use
    public string missileEffectTag;                                 // an effect referenced by an ID in the effects controller
    public EffectsItem missileEffect;                               // a reference to the  effect item from the effects controller
    public int missileEffectEmit;
    public Transform fireposition;

    [Header("Sound Effect Settings")]
    public AudioSource missileSound;
    public AudioClip[] missileSoundClips;
    [Range(0f, 1f)]
    public float volumeRangeMin;
    [Range(0f, 1f)]
    public float volumeRangeMax;
    [Range(0f, 1f)]
    public float pitchRangeMin;
    [Range(0f, 1f)]
    public float pitchRangeMax;
    int fireAnimationStringHash;


    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }


    void Start()
    {
        base.Start();

        range *= ti;          /// set max range using the technical improvements

        missileEffect = EffectsController.effectscontroller.GetParticleByID(missileEffectTag);

        float temp = Random.Range(0f, 1f);
        turretHead.Play("Idle", -1, temp);
        fireAnimationStringHash = Animator.StringToHash(fireAnimationString);
    }


    void Update()
    {
        base.Update();

        // we have  a targets
        if (curTarget != null)
        {

            transform.LookAt(curTarget.transform, Vector3.up);     /// point self towards target
        }


        // if we are ready to fire and have a target, spawn the projectile
        // and call all the necessary effects
        if (ReadyToFire())
        {
            BaseProjectile fired = ProjectilePool.pool.GetProjectile(projectileType);

            if (fired != null)
            {

                fired.SetBonus(bonusDamage, ti);
                fired.Fire(curTarget.gameObject, fireposition.position, fireposition.rotation);

                missileEffect.Emit(fireposition.position, fireposition.forward, missileEffectEmit, true);
                
                if (missileSound != null)
                {
                    missileSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                    missileSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                    missileSound.clip = missileSoundClips[Random.Range(0, missileSoundClips.Length)];
                    missileSound.Play();
                }


                turretHead.SetTrigger(fireAnimationStringHash);

            }
            ResetCoolDown();

        }
    }
}
