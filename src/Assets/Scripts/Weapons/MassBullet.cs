/*
 * A straight-flying projectile that moves its transform each frame until it registers a hit. It
 * damages only the first enemy it touches, then plays a hit effect and deactivates after
 * despawnTimer. Fire starts a lifetime timer, and ValidHit replaces it with the despawn delay.
 */
using UnityEngine;

public class MassBullet : BaseProjectile {

    [Header("Projectile Mesh")]
    public GameObject line;
    public Transform particleHitPoint;

    Rigidbody rb;


    void OnEnable()
    {
        base.OnEnable();
        // Re-shows the line mesh that a hit hid, so a reused bullet is visible again.
        if (!line.activeInHierarchy)
        {
            line.SetActive(true);
        }
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (!validHit)
        {
            transformCache.position += transformCache.forward * Time.deltaTime * speed;

        }
    }

    void Destroy()
    {
        gameObject.SetActive(false);
        CancelInvoke();
		}

    public override void ValidHit(BaseEnemy enemy)

    {
        quantiyHit++;
        // Later contacts only raise the count, so one bullet never damages twice.
        if (quantiyHit == 1)
        {
            enemy.DoDamage(this, damage * bonusDamage, typeOfDamage);
            ValidHit();
            line.SetActive(false);
        }
      

    }


    public override void ValidHit()
    {
		// Setting validHit stops the movement in Update.
		validHit = true;
        if (hitEffect != null)
        {
			hitEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
        }
        // Drops the pending lifetime Destroy from Fire, so only the despawn call below remains.
        CancelInvoke();
        Invoke("Destroy", despawnTimer);
	
    }

    

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
		vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        // bonusRange stretches the flight time, and so the distance covered at a fixed speed.
        Invoke("Destroy", LifeTime * bonusRange);

    }
}
