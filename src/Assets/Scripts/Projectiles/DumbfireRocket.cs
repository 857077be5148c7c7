/*
 * Flies a pooled rocket straight along the rotation it was fired with, ignoring the target point.
 * On its first enemy contact it deals direct damage, optional splash damage, and an optional pull
 * that draws nearby enemies inward. Fire fetches the trail and splash effects lazily and arms a
 * lifetime Destroy. ValidHit(enemy) runs the impact once, then ValidHit plays the hit effect and
 * schedules despawn.
 */
using UnityEngine;

public class DumbfireRocket : BaseProjectile {

    public Transform particleHitPoint;
    public GameObject rocket;

    public string trailEffectTag;
    private EffectsItem trailEffect;
    public Transform trailPosition;

    public float pullForce;
    public float pullWaitTime;
    public float pullRadius;

    void OnEnable() {
        base.OnEnable();
        if(rocket.activeInHierarchy == false) {
            rocket.SetActive(true);
        }
    }

    void Update()
    {

        if(!validHit) {
            transformCache.position += transformCache.forward * Time.deltaTime * speed;

            if(trailEffect != null) {
                trailEffect.Emit(trailPosition.position, trailPosition.forward, 1, true);
            }                      
        } 
    }

    void Destroy() {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    public override void ValidHit(BaseEnemy enemy) {
        quantiyHit++;
        // Only the first contact counts. Later contacts only raise the counter.
        if(quantiyHit == 1) {
            enemy.DoDamage(this, damage * bonusDamage, typeOfDamage);

            if(splashDamage != 0) {
                if(splashDelay != 0) {
                    // Delayed splash and pull run through Invoke, so they only happen if they come
                    // before the pending Destroy, whose CancelInvoke drops them.
                    Invoke("DoSplashDamage", splashDelay);
                } else {
                    DoSplashDamage();
                }
            }

            if(pullForce != 0) {
                Invoke("PullInEnemies", pullWaitTime);
            }

            ValidHit();
            rocket.SetActive(false);
        }
    }

    private void PullInEnemies() {

        Collider[] enemiesInBlastRadius = Physics.OverlapSphere(particleHitPoint.position, pullRadius);

        foreach (Collider vacuum in enemiesInBlastRadius)
        {

            if(vacuum.tag == "Enemy" && vacuum.GetComponent<Rigidbody>() != null) {
                // A negative force makes AddExplosionForce push bodies toward the point instead of
                // away from it. 500 is the radius passed in, and only enemies with a Rigidbody
                // move.
                vacuum.GetComponent<Rigidbody>().AddExplosionForce(pullForce * -1, particleHitPoint.position, 500);
            }
        }
    }

    private void DoSplashDamage() {
        Debug.Log("Doing splash damage");
        if(splashEffect != null) {
            Debug.Log("Splooging splash effect");
            splashEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
        }
        // Splash radius grows with bonusRange, the same bonus that stretches the lifetime.
        Collider[] enemiesInBlastRadius = Physics.OverlapSphere(transformCache.position, splashRange * bonusRange);
        foreach (Collider vacuum in enemiesInBlastRadius)
        {

            if(vacuum.tag == "Enemy") {
                vacuum.GetComponent<BaseEnemy>().DoDamage(this, splashDamage * bonusDamage, typeOfDamage);
            }
        }
    }

    public override void ValidHit() {
        validHit = true;
        if(hitEffect != null) {
            hitEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
        }
        
        // The lifetime Destroy from Fire is not cancelled here, so whichever timer ends first
        // despawns the rocket.
        Invoke("Destroy", despawnTimer);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        // Effects are fetched on the first Fire and reused on later shots.
        if(trailEffect == null) {
            trailEffect = EffectsController.effectscontroller.GetParticleByID(trailEffectTag);
        }

        if(splashEffect == null) {
            splashEffect = EffectsController.effectscontroller.GetParticleByID(splashEffectTag);
        }
        
        gameObject.SetActive(true);
        transform.position = start;
        // Direction comes from rotation. The target argument is not used.
        transform.rotation = rotation;
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public override void Fire(GameObject target)
    {
        throw new System.NotImplementedException();
    }

    public override void Fire(Vector3 target)
    {
        throw new System.NotImplementedException();
    }

    public override void Fire(GameObject target, Vector3 start, Quaternion rotation)
    {
        throw new System.NotImplementedException();
    }
}
