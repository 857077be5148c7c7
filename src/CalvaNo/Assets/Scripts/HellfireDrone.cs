/*
 * Combat drone that fires missile-barrage projectiles, each given a randomly chosen pair of flight
 * curves. Every frame it runs the base drone update, then fires itself whenever ReadyToFire
 * passes: the drone must be facing its target, its firing timer must be at or below zero, and
 * player fire must be allowed. Its private FireProjectile hides the base one, adds a null-target
 * check, and sets the curves before firing.
 */
using UnityEngine;

public class HellfireDrone : CombatDrone {
    [Header("Hellfire Rocket Curves")]
    public AnimationCurve[] rocketCurves;
    public AnimationCurve[] rocketXCurves;

    private MissileBarrageProjectile missile;

    void Update() {
        base.Update();
        if (ReadyToFire()) {
            FireProjectile();
        }
    }

    private void FireProjectile() {

        if (turret.useCustomPool) {
            // The direct cast throws if the pooled projectile is not a MissileBarrageProjectile.
            missile = (MissileBarrageProjectile)UbhSingletonMonoBehavior<PoolManager>.instance.Get(turret.projectilePrefab, true).GetComponent<BaseProjectile>();
        } else {
            missile = (MissileBarrageProjectile)ProjectilePool.pool.GetProjectile(turret.weaponType);
        }
        if (missile != null && turret.curTarget != null) {
            missile.SetBonus(bonusDamage, bonusRange * CombatController.combatcontroller.DroneRangeBonus());
            // Random.Range with ints excludes the upper bound, so each index stays within its
            // array. The two curves are picked independently.
            missile.SetCurves(rocketCurves[Random.Range(0,(rocketCurves.Length))], rocketXCurves[Random.Range(0,(rocketXCurves.Length))]);
            missile.Fire(turret.curTarget.transformCache.position, firingPoints[firingPointIndex].position, firingPoints[firingPointIndex].rotation);
            if (muzzleEffect) {
                muzzleEffect.EmitFromTransform(firingEffectPoints[firingPointIndex], 1);
            }
            if (firingEffect != null) {
                firingEffect.EmitFromPointLookAtTransform(firingPoints[firingPointIndex].position, turret.curTarget.transformCache, 1);
            }
            // Despite the names, this call advances the timer index and reloads the timer, e.g.
            // firingTimes {0.5} with bonusCooldown 1.25 gives 0.4; the next call advances the
            // firing point and drains energy.
            incrementFiringPoint();
            incrementFiringTimer();
            if (firingSound != null) {
                firingSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                firingSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                firingSound.clip = firingSoundClips[Random.Range(0, firingSoundClips.Length)];
                firingSound.Play();
            }
        }
    }



}
