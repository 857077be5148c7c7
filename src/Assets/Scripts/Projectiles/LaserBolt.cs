/*
 * Moves a pooled laser bolt straight toward a target point. On its first enemy contact it deals
 * direct damage plus optional splash damage, then hides the line and despawns. Fire aims the bolt
 * and arms a lifetime Destroy. Update advances it each frame until a hit, and ValidHit replaces
 * the lifetime with despawnTimer.
 */
using UnityEngine;

public class LaserBolt : BaseProjectile {

    public Transform particleHitPoint;
    public GameObject line;
    private Rigidbody rb;

    void OnEnable() {
        base.OnEnable();
        if(line.activeInHierarchy == false) {
            line.SetActive(true);
        }

        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {

        if(!validHit) {
            transformCache.position += transformCache.forward * Time.deltaTime * speed;                     
        } 
    }

    void Destroy() {
        gameObject.SetActive(false);
        CancelInvoke();
    }

    public override void ValidHit(BaseEnemy enemy) {
        quantiyHit++;
        // Later contacts only raise the counter, so one bolt directly damages only the first enemy
        // it hits.
        if(quantiyHit == 1) {
            enemy.DoDamage(this, damage * bonusDamage, typeOfDamage);

            // Zero splashDamage skips the area phase. Zero splashDelay applies it in the same
            // frame.
            if(splashDamage != 0) {
                if(splashDelay != 0) {
                    Invoke("DoSplashDamage", splashDelay);
                } else {
                    DoSplashDamage();
                }
            }

            ValidHit();
            line.SetActive(false);
        }
    }

    private void DoSplashDamage() {
        if(splashEffect != null) {
            splashEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
        }
        // Every collider tagged Enemy within splashRange times bonusRange of the bolt takes
        // splashDamage times bonusDamage.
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
        CancelInvoke();
        Invoke("Destroy", despawnTimer);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        // If nothing is hit, the bolt disappears after LifeTime times bonusRange seconds.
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
