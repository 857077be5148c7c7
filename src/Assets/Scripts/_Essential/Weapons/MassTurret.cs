/*
 * Fires pooled projectiles at the current target, rotating through its barrels with a random
 * horizontal spread, plus a fire animation, muzzle and fire particles and a randomised shot sound.
 * Target only stores the enemy. Update turns the turret toward it, fires when the base weapon
 * reports ready, then resets the cooldown. Start applies ti to range, or for railguns to fuel use,
 * and divides fuel use by bonusPowerUsage.
 */
using UnityEngine;

public class MassTurret : BaseWeapon {
    [Header("Sound Effect Settings")]
    public AudioSource massFireSound;
    public AudioClip[] massFireSoundClips;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMin;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMax;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMin;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMax;

    #region Firing of the Barrel
    [Header("Barrel Firing")]
    public Transform[] firingPositions;
    public string FireEffectParticleTag;
    protected EffectsItem FireEffectParticle;
    public Animator head;
    public string FireAnimationName;
    int fireAnimationNameHash;
    public WeaponType projectileToFire;

    /// <summary>
    /// Radius of the random sphere that offsets the impact point; only x and z are kept, so the
    /// spread stays horizontal.
    /// </summary>
    public float inaccuracy = 1;

    /// <summary>
    /// Index of the barrel for the next shot, cycling from 0 to totalFirePoints.
    /// </summary>
    int currentFirePoint;
    int totalFirePoints;
    public string muzzleEffectTag;
    EffectsItem muzzleEffect;
    public Transform[] muzzleEffectPositions;

    #endregion

    public override void Target(BaseEnemy enem) {
        curTarget = enem;
        busy = true;
    }

    // Use this for initialization
    void Start () {
        base.Start();
        if(basicWeaponType != BasicWeaponType.Railgun) {
            this.range *= ti;
        } else {
            // Railguns divide fuel use by ti and then set ti to 1, so SetBonus later passes 1 to
            // their projectiles.
            this.fuelUsage /= ti;
            ti = 1;
        }
        fuelUsage /= bonusPowerUsage;
        // Highest valid index, not the count: with three barrels it is 2.
        totalFirePoints = firingPositions.Length - 1;
        fireAnimationNameHash = Animator.StringToHash(FireAnimationName);
        if(FireEffectParticleTag != null) {
            FireEffectParticle = EffectsController.effectscontroller.GetParticleByID(FireEffectParticleTag);
        }
        if (muzzleEffectTag != null) {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }
        // Starts the idle animation at a random phase.
        float startPoint = Random.Range(0.0f, 1.0f);
        head.Play("Idle", -1, startPoint);
    }

    // Update is called once per frame
    void Update () {
        base.Update();
        if (curTarget != null) {
            this.transform.LookAt(curTarget.transform, Vector3.up);
            if (ReadyToFire()) {
                Vector3 offset = Random.insideUnitSphere * inaccuracy;
                Vector3 impactOffset = new Vector3(offset.x, 0, offset.z);
                BaseProjectile tempProjectile = ProjectilePool.pool.GetProjectile(projectileToFire);
                if (tempProjectile != null) {
                    tempProjectile.SetBonus(bonusDamage, ti);
                    tempProjectile.Fire(curTarget.transform.position + impactOffset, firingPositions[currentFirePoint].position, cacheTransform.rotation);
                    head.SetTrigger(FireAnimationName);
                    if (muzzleEffect) {
                        muzzleEffect.EmitFromTransform(muzzleEffectPositions[currentFirePoint]);
                    }
                    if (FireEffectParticle != null) {
                        FireEffectParticle.EmitFromPointLookAtTransform(firingPositions[currentFirePoint].position, curTarget.transform);
                    }
                    if (massFireSound != null) {
                        massFireSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                        massFireSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                        massFireSound.clip = massFireSoundClips[Random.Range(0, massFireSoundClips.Length)];
                        massFireSound.Play();
                    }
                    // With three barrels the order is 0, 1, 2, 0; muzzleEffectPositions is indexed
                    // the same way and needs at least as many entries as firingPositions.
                    if (currentFirePoint + 1 > totalFirePoints) {
                        currentFirePoint = 0;
                    } else {
                        currentFirePoint += 1;
                    }
                }
                // The cooldown resets even when the pool returned no projectile, so that shot is
                // lost.
                ResetCoolDown();
            }
        }
    }
}
