/*
 * A thrown mine, pushed by a single impulse, that explodes whenever it ends. Any hit and the
 * lifetime timer both call Destroy, which runs Explode to damage every enemy-tagged collider in a
 * splash radius before deactivating.
 */
using UnityEngine;

public class PlayerMine : BaseProjectile {

    public GameObject model;

    public float startForce;

public Rigidbody rb;

    

    public override void Fire(Vector3 target)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.LookAt(target);
        // The impulse uses the raw offset to the target, so a farther target gets a stronger
        // throw. The overload below normalizes it, so only startForce and the ±10% random factor
        // set its strength.
        rb.AddForce((target - transform.position) * startForce * Random.Range(0.9f, 1.1f) , ForceMode.Impulse);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        rb.AddForce((target - transform.position).normalized * startForce * Random.Range(0.9f, 1.1f), ForceMode.Impulse);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    void Start()

    {
        base.Start();
    }
    void OnEnable()
    {
        
        base.OnEnable();

        if (!model.activeInHierarchy)
        {
            model.SetActive(true);
        }
    }

    public override void ValidHit(BaseEnemy enemy)
    {
        // Any contact detonates the mine at once instead of just marking a hit.
        Destroy();

    }




    public override void ValidHit()
    {
        Destroy();

    }

    void Explode()
    {
        model.SetActive(false);



        if (splashEffect != null)
        {
            splashEffect.Emit(transformCache.position, -transformCache.forward, hitEffectEmit, true);
        }
        // bonusRange scales both this radius and the lifetime set in Fire.
        Collider[] cols = Physics.OverlapSphere(transformCache.position, splashRange * bonusRange);

        foreach (Collider col in cols)
        {
            if (col.tag == "Enemy")
            {
                col.GetComponent<BaseEnemy>().DoDamage(this, splashDamage * bonusDamage, typeOfDamage);
                // Hit effect on each damaged enemy, pointing away from the mine.
                hitEffect.Emit( col.transform.position, col.transform.position - transformCache.position, hitEffectEmit, true);
            }
        }

      
		}

    void Destroy()
    {
        Explode();
        // Drops the pending lifetime call from Fire, so it cannot trigger a second Explode.
        CancelInvoke();
        gameObject.SetActive(false);

    }

    

}
