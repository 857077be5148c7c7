using UnityEngine;

public class PlasmaTurret : BaseWeapon {

    public Transform firePosition;

    [Header("Animation Settings")]
    public Animator turretHead;
    public string fireAnimationString;

    [Header("Sound Effect Settings")]
    public AudioSource laserSound;
    public AudioClip[] laserSoundClips;                               /// a list of audio clips so that sound can be randomized a little
    [Range(0f, 1f)]
    public float volumeRangeMin;
    [Range(0f, 1f)]
    public float volumeRangeMax;
    [Range(0f, 1f)]
    public float pitchRangeMin;
    [Range(0f, 1f)]
    public float pitchRangeMax;
    int fireAnimationStringHash;

    [Header("Projectile and Effects Settings")]
    public WeaponType projectileType;        //Projectile type to use
    public string fireEffectTag;
    protected EffectsItem fireEffect;           /// particle effect palyed at the time of firing

    BaseProjectile firethis;        //reference to the projectile just fired
    PlasmaBolt pb;                       /// a cache of the plasma component of the projectile
    Vector3 fuzziness;
    Vector3 fixIssue;          /// a vector for firing inaccuracy
    public float inaccuracy = 1f;

    

    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }


    void Start()
    {
        base.Start();
     
        float temp = Random.Range(0f, 1f);
        turretHead.Play("Idle", -1, temp);
        fireAnimationStringHash = Animator.StringToHash(fireAnimationString);
        if (fireEffectTag != string.Empty && fireEffect == null)          // if we have an effect tag and no effect
            fireEffect =  EffectsController.effectscontroller.GetParticleByID(fireEffectTag);
    }


    void Update()
    {
        base.Update();

        // we have  a target
        if (curTarget != null)
        {
            transform.LookAt(curTarget.transform, transform.up);     /// point self towards target                    
        }


        // if we are ready to fire and have a target, spawn the projectile
        // and call all the necessary effects
        if (ReadyToFire())
        {
            fuzziness = Random.insideUnitSphere * inaccuracy;
            fixIssue = new Vector3(fuzziness.x, 0, fuzziness.z);
            firethis = ProjectilePool.pool.GetProjectile(projectileType);

            if (firethis != null)
            {
                pb = firethis.GetComponent<PlasmaBolt>();
                pb.SetBonus(bonusDamage, ti);
                pb.Fire(firePosition);

                turretHead.SetTrigger(fireAnimationStringHash);            // play animation

                if (laserSound != null)
                {
                    laserSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                    laserSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                    laserSound.clip = laserSoundClips[Random.Range(0, laserSoundClips.Length)];                  // turret sound effect
                    laserSound.Play();
                }

                if (fireEffect != null)
                    fireEffect.Emit(firePosition.position, firePosition.forward, 1, true);

                pb = null;
            }
            firethis = null;

            
            ResetCoolDown();
        }
    }
}
