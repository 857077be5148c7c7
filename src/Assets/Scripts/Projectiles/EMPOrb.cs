/*
 * Flies a pooled orb straight toward a target point and detonates it on first enemy contact or
 * when a fuse, sized to the target distance, runs out. Detonation plays the hit effect, damages
 * every enemy collider inside the stun radius, and stuns those still alive. It then hides the
 * model and despawns after despawnTimer. Fire sets the fuse and lifetime, Update moves the orb and
 * burns the fuse, and ValidHit leads to the explosion.
 */
using UnityEngine;

public class EMPOrb : BaseProjectile {

    public Transform particleHitPoint;
    public GameObject model;
    public float stunRadius;
    public float stunTime;
    private Rigidbody rb;

    [Header("Effects")]
    public string trailParticleTag;
    protected EffectsItem trailEffect;
    public Transform trailPosition;

    private float fuseTimer = 0f;
    private float distanceToTravel = 0;
    /// <summary>
    /// Multiplier on stunRadius, read from the lootbox bonus in Start.
    /// </summary>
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

        bonusExplosionRange = LootboxController.instance.GetBonusValue(LootboxBonusType.EMPSplashDamageRange);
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
                // Counting the fuse detonation as a hit means a later contact sees a count above 1
                // and skips a second blast.
                quantiyHit++;
                ValidHit();
            }
            transformCache.position += transformCache.forward * Time.deltaTime * speed;
            trailEffect.Emit(trailPosition.position, trailPosition.forward, 1, true);
        } 
    }

    void Destroy() {
        gameObject.SetActive(false);
        CancelInvoke();
    }

    void ExplodeEMP() {

        hitEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);

        // Example: stunRadius 5 with a bonus of 1.2 catches enemy colliders within 6 units of the
        // hit point.
        Collider[] enemiesInBlastRadius = Physics.OverlapSphere(particleHitPoint.position, stunRadius * bonusExplosionRange);

        foreach (Collider vacuum in enemiesInBlastRadius)
        {
            if(vacuum.tag == "Enemy") {
                vacuum.GetComponent<BaseEnemy>().DoDamage(this, damage * bonusDamage, typeOfDamage);

                // Damage is applied first, so enemies it kills are not stunned. Stun length scales
                // with bonusDamage.
                if(vacuum.GetComponent<BaseEnemy>().IsDead() == false) {
                    vacuum.GetComponent<BaseEnemy>().ApplyStun(stunTime * bonusDamage);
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
        // Cancels the lifetime Destroy so that only the despawn timer below ends the orb.
        CancelInvoke();
        ExplodeEMP();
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
        // Example: a target 12 units away at speed 6 gives a 2 second fuse.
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
