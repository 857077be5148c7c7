/*
 * Flies a pooled torpedo in a straight line toward a target point and detonates it on first enemy
 * contact or when a fuse, sized to the distance to the target, runs out. Fire sets the fuse and a
 * lifetime timer. Update moves the torpedo, emits its trail and burns down the fuse. Both
 * detonation paths meet in ValidHit, which plays the splash effect, schedules the area damage
 * after splashDelay, hides the model and schedules despawn.
 */
using UnityEngine;

public class AntimatterTorpedo : BaseProjectile {

    public Transform particleHitPoint;
    public GameObject model;
    private Rigidbody rb;

    [Header("Effects")]
    public string trailParticleTag;
    protected EffectsItem trailEffect;
    public Transform[] trailPosition;

    /// <summary>
    /// Seconds of flight left before detonation. Fire sets it to distance over speed.
    /// </summary>
    private float fuseTimer = 0f;
    private float distanceToTravel = 0;
    private float bonusExplosionRange = 1; 

    /// <summary>
    /// 
    /// Visible behaviours
    /// 
    /// </summary>

    // Use this for initialization
    public virtual void Start () {

        if(hitparticle != null) {
            hitparticle.SetActive(false);
        }

        if(hitEffect == null) {
            hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
        }       

        if(trailEffect == null) {
            trailEffect = EffectsController.effectscontroller.GetParticleByID(trailParticleTag);
        }

        if(splashEffect == null) {
            splashEffect = EffectsController.effectscontroller.GetParticleByID(splashEffectTag);
        }

        // Start runs once per component, so a pooled torpedo gets the speed multiplier only once.
        // Fire reads the scaled speed when it sizes the fuse.
        speed *= LootboxController.instance.GetBonusValue(LootboxBonusType.AntimatterTorpedoProjectileSpeed);
    }

    void OnEnable() {
        base.OnEnable();
        if(model.activeInHierarchy == false) {
            model.SetActive(true);
        }

        rb = GetComponent<Rigidbody>();
    }
    

    // Update is called once per frame
    void Update()
    {

        if(!validHit) {
            if(fuseTimer > 0) {
                fuseTimer -= Time.deltaTime;
            } else {
                // Counting the fuse detonation as a hit means a later contact reaches
                // ValidHit(enemy) with a count above 1, so the torpedo cannot explode twice.
                quantiyHit++;
                ValidHit();
            }
            transformCache.position += transformCache.forward * Time.deltaTime * speed;

            for (int i = 0; i < trailPosition.Length; i++)
            {
                // Emits one trail particle per trail anchor on each frame of flight.
                trailEffect.Emit(trailPosition[i].position, trailPosition[i].forward, 1, true);
            }
           
        } 
    }

    void Destroy() {
        gameObject.SetActive(false);
        CancelInvoke();
    }

    void ExplodeTorpedo() {

        splashEffect.Emit(particleHitPoint.position, Vector3.up, hitEffectEmit, true);
        // Damage lands splashDelay seconds after the visual burst. Destroy's CancelInvoke drops it
        // if despawnTimer runs out first.
        Invoke("DealDamage", splashDelay);        
    }

    void DealDamage() {

        Collider[] enemiesInBlastRadius = Physics.OverlapSphere(particleHitPoint.position, splashRange * bonusExplosionRange);                

        Debug.DrawLine(particleHitPoint.position, particleHitPoint.position + particleHitPoint.forward * (splashRange), Color.red);
        foreach (Collider vacuum in enemiesInBlastRadius)
        {
            // Each collider tagged Enemy is damaged separately, so an enemy with several such
            // colliders takes the splash once per collider.
            if(vacuum.tag == "Enemy") {
                vacuum.GetComponent<BaseEnemy>().DoDamage(this, splashDamage * bonusDamage, typeOfDamage);

                if(hitEffect != null) {
                    hitEffect.Emit(vacuum.transform.position, Vector3.up, hitEffectEmit, true);
                }            
            }
        }
    }

    public override void ValidHit(BaseEnemy enemy) {
        quantiyHit++;
        if(quantiyHit == 1) {
            ValidHit();
        }
    }

    public override void ValidHit() {
        // Cancelling first removes the lifetime Destroy from Fire without also cancelling the
        // DealDamage that ExplodeTorpedo schedules next.
        CancelInvoke();
        ExplodeTorpedo();
        model.SetActive(false);
        validHit = true;
        Invoke("Destroy", despawnTimer);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        distanceToTravel = (target - start).magnitude;
        // Example: a target 30 units away at speed 15 gives a 2 second fuse, so the torpedo
        // detonates at about the target point even without contact.
        fuseTimer = distanceToTravel / speed;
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
