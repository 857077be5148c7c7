/*
 * Fires pooled projectiles from a multi-barrel turret, one shot per ready frame, cycling through
 * the barrels in order. Update keeps the turret facing its target. When the base weapon is ready,
 * it takes a projectile from ProjectilePool and aims it at the target plus a random sideways
 * offset. It then plays the fire trigger, muzzle flash and a randomized sound, moves to the next
 * barrel and resets the cooldown.
 */
using UnityEngine;

public class LaserTurret : BaseWeapon
{
    [Header("Sound Effect Settings")]
    public AudioSource laserSound;
    public AudioClip[] laserSoundClips;

    [Range(0, 1)]
    public float volumeRangeMin, volumeRangeMax;
    [Range(0, 1)]
    public float pitchRangeMin, pitchRangeMax;
    
    public float inaccuracy = 1;
    public WeaponType projectileToFire;

    [Header("Barrel Firing")]
    public Transform[] firingPositions;
    public string muzzleEffectTag;
    private EffectsItem muzzleEffect;
    public Transform[] muzzleEffectPositions;
    public Animator head;
    public string FireAnimationName;
    private int fireAnimationNameHash;
    private int currentFirePoint;
    private int totalFirePoints;

    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }

    void Start()
    {
        base.Start();
        // Highest valid barrel index, used to wrap back to barrel 0.
        totalFirePoints = firingPositions.Length - 1;

        fireAnimationNameHash = Animator.StringToHash(FireAnimationName);

        // Range is scaled by ti once, in place.
        this.range *= this.ti;

        //randomize progress time
        float aniTime = Random.Range(0.0f, 1.0f);
        head.Play("Idle", -1, aniTime);

        if (muzzleEffectTag != null)
        {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }
    }

    void Update()
    {
        base.Update();
        if (this.curTarget != null)
        {
            base.transform.LookAt(this.curTarget.transform, Vector3.up);
        }

        if (this.ReadyToFire())
        {
            //aim the turret mount
            Vector3 offset = UnityEngine.Random.insideUnitSphere * inaccuracy;
            // The vertical part is dropped, so with inaccuracy 2 shots land up to 2 units off in x
            // and z only.
            Vector3 onOffset = new Vector3(offset.x, 0, offset.z);

            //fire
            BaseProjectile bp = ProjectilePool.pool.GetProjectile(projectileToFire);

            // With no pooled projectile there is no shot and the barrel stays put, but the
            // cooldown is still reset below.
            if (bp != null)
            {
                bp.SetBonus(this.bonusDamage, this.ti);
                bp.Fire(curTarget.transform.position + onOffset, firingPositions[this.currentFirePoint].position, cacheTransform.rotation);
                head.SetTrigger(FireAnimationName);

                if (muzzleEffect)
                {
                    // Uses the same barrel index, so muzzleEffectPositions needs at least as many
                    // entries as firingPositions.
                    muzzleEffect.EmitFromTransform(muzzleEffectPositions[this.currentFirePoint], 1);
                }


                if (laserSound != null)
                {
                    laserSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                    laserSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                    // The integer Random.Range excludes its upper bound, so any clip index from 0
                    // to Length - 1 can be chosen.
                    laserSound.clip = laserSoundClips[Random.Range(0, laserSoundClips.Length)];                    
                    laserSound.Play();
                }
            
                // With 3 barrels, totalFirePoints is 2 and shots go 0, 1, 2, 0.
                if (this.currentFirePoint + 1 > this.totalFirePoints)
                {
                    this.currentFirePoint = 0;
                }
                else
                {
                    this.currentFirePoint++;
                }
            }
            ResetCoolDown();
        }
    }
}
