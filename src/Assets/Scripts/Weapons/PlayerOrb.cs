/*
 * A lobbed orb that, after setupDelay, turns on its trigger collider, joins CombatController's
 * orbsLive list and locks onto the first living enemy inside the trigger. Fire throws it and
 * schedules SetupOrb and the lifetime Destroy. OnTriggerStay picks the enemy, FireAtEnemy deals
 * damage and draws the laser on each call, and OutOfRange reports when the target is lost. Destroy
 * removes the orb from orbsLive and deactivates it. Hits only set validHit and do not end the orb.
 */
using UnityEngine;

public class PlayerOrb : BaseProjectile {

    public GameObject model;

    public float startForce;

    public float maxRange = 20;

    public Rigidbody rb;
    public string despawnEffectTag;

    private EffectsItem despawnEffect;
    public float laserEffectInterval;

    float laserEffectTimer;
    public string muzzleEffectTag;
    private EffectsItem muzzleEffect;

    public LineRenderer laser;
    public float setupDelay;
    public Collider col;
	public BaseEnemy currentEnemy;
	public bool canShoot;
	public bool hasEnemy;
    public Transform orbMuzzle;

    RaycastHit hit;

    public LayerMask enemyLayer;

    float range;

    Vector3 hitPosition;
    public override void Fire(Vector3 target)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.LookAt(target);
        rb.AddForce((target - transform.position).normalized * startForce * Random.Range(0.9f, 1.1f), ForceMode.Impulse);
        // An extra upward impulse of half startForce lobs the orb in an arc.
        rb.AddForce(Vector3.up * (startForce / 2), ForceMode.Impulse);
        // The trigger stays off until SetupOrb, so no enemy can be picked while the orb is still
        // flying out.
        col.enabled = false;
        Invoke("SetupOrb", setupDelay);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        rb.AddForce((target - transform.position).normalized * startForce * Random.Range(0.9f, 1.1f), ForceMode.Impulse);
        rb.AddForce(Vector3.up * (startForce / 2), ForceMode.Impulse);
        col.enabled = false;
        Invoke("SetupOrb", setupDelay);
        Invoke("Destroy", LifeTime * bonusRange);
    }

    public bool OutOfRange()
    {
        // A held enemy that was destroyed or has died counts as lost.
        if (hasEnemy)
        {
            if (currentEnemy == null || currentEnemy.IsDead())
            {
                return true;
            }
        }

        // The target also counts as lost when no enemy is held or the Distance to it exceeds
        // range.
        if (currentEnemy == null || (transform.Distance(currentEnemy.transformCache) > range))
        {
            return true;
        }

        return false;
    }
    void Start()

    {
        
        base.Start();
        // range starts at maxRange and is scaled together with the trigger radius. maxRange 20 and
        // bonusRange 1.5 give range 30 and a radius 1.5 times larger, so pick-up and keep
        // distances grow together. Start runs once per object, so reuse does not scale them again.
        range = maxRange;
        if (muzzleEffect == null && muzzleEffectTag != string.Empty){muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);}
        if (despawnEffect == null && despawnEffectTag != string.Empty) { despawnEffect = EffectsController.effectscontroller.GetParticleByID(despawnEffectTag); }
        if (bonusRange != 1 ) { if (GetComponent<SphereCollider>() != null) { GetComponent<SphereCollider>().radius *= bonusRange; range *= bonusRange; } }
    }
    void OnEnable()
    {
		
        base.OnEnable();
        if (!model.activeInHierarchy) { model.SetActive(true); }
    }

    public override void ValidHit(BaseEnemy enemy)
    {
        validHit = true;

    }




    public override void ValidHit()
    {
        validHit = true;

    }
		void SetupOrb()
    {
		canShoot = true;
        CombatController.combatcontroller.orbsLive.Add(this);
        col.enabled = true;
    }

    public void FireAtEnemy()
    {
        if (currentEnemy.IsDead()) { return; }
        
        // The effect timer counts down on each call. At laserEffectInterval 0.25 with one call per
        // frame, effects burst about four times per second.
        laserEffectTimer -= Time.deltaTime;
        // The laser ends on the point of the enemy collider nearest the muzzle, not at its center.
        hitPosition = currentEnemy.collider.ClosestPoint(orbMuzzle.position);
        model.transform.LookAt(currentEnemy.transformCache);
        if (!laser.enabled)
        {
            laser.enabled = true;
        }
        laser.SetPosition(0, orbMuzzle.position);
        laser.SetPosition(1, hitPosition);
          
        if (laserEffectTimer <= 0)
        {
            laserEffectTimer = laserEffectInterval;

            if (hitEffect != null)
            {
                hitEffect.Emit(hitPosition, orbMuzzle.position - currentEnemy.transformCache.position, 1, true);
                
            }            
            if (muzzleEffect != null)
            {
                muzzleEffect.Emit(orbMuzzle.position, orbMuzzle.forward, 1, true);
            }
        }


        // Damage is scaled by deltaTime, so damage acts as a per-second rate when this is called
        // every frame.
        currentEnemy.DoDamage(this, damage * Time.deltaTime * bonusDamage, typeOfDamage);
    }

    void OnTriggerStay(Collider other)
    {
		// Picks a target only after SetupOrb and while no enemy is held; an enemy with health at
		// or below 0 is skipped.
		if (canShoot && !hasEnemy && other.tag == "Enemy") {
            if (other.GetComponentInChildren<BaseEnemy>().health <= 0)
            {
                return;
            }
            hasEnemy = true;
			currentEnemy = other.GetComponent<BaseEnemy> ();

          
			
		}
		}

    void Destroy()

    {
        
        CombatController.combatcontroller.orbsLive.Remove(this);
		// Also cancels a pending SetupOrb, so an orb that ends early is not added back to
		// orbsLive.
		CancelInvoke ();
        laser.enabled = false;
        if (despawnEffect != null)
        {
            despawnEffect.Emit(transformCache.position, Vector3.up, 1, false);
        }
        gameObject.SetActive(false); 

    }

    

}
