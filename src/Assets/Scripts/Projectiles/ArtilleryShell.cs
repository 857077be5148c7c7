/*
 * Moves a pooled artillery shell from its launch point to a target along a scripted arc rather
 * than by physics. It then explodes with a hit effect and optional, possibly delayed, splash
 * damage that can also slow enemies. Fire records the start, target and flight time. Update turns
 * elapsed time into a fraction of the flight, places the shell on the arc, and triggers the
 * explosion on contact, at ground height zero, or when the flight time runs out. processHit
 * ensures the explosion runs once per activation.
 */
using UnityEngine;
using System;

public class ArtilleryShell : BaseProjectile {

    private Rigidbody rb;
    public GameObject model;
    public Transform hitEffectPosition;

    
    private float fuseTimer = 0;
    /// <summary>
    /// Total flight time set by Fire, kept so Update can compute the fraction of the flight already
    /// elapsed.
    /// </summary>
    private float timerCache = 0;
    private float distanceToTravel = 0;

    private float yStart = 0f;
    private float range = 0f;
    private Vector3 currentPositionCache = new Vector3();
    private Vector3 startPositionCache = new Vector3();
    private float curTimePercent = 0;

    private bool processHit = false;

    [Header("Artillery")]
    public AnimationCurve yCurve;
    public float timeSlowLength;
    public float timeSlowAmount = 0.3f;

    public string trailEffectTag;
    private EffectsItem trailEffect;
    public Transform trailEffectLocation;

    
    /// <summary>
    ///
    /// Visible behaviours
    /// 
    /// </summary>

    void Start() {

        base.Start();
        
        // Particles
        if (trailEffect == null && trailEffectTag != string.Empty)
        {
            trailEffect = EffectsController.effectscontroller.GetParticleByID(trailEffectTag);
        } 
    }

    void OnEnable() {
        base.OnEnable();
        if(model.activeInHierarchy == false) {
            model.SetActive(true);
        }
        rb = GetComponent<Rigidbody>();

        processHit = false;
    }

    void Update() {        

        if(!validHit) {

            // The trail emits only while flight time remains.
            if(fuseTimer >0 && curTimePercent < 1) {
                fuseTimer -= Time.deltaTime;
                trailEffect.Emit(trailEffectLocation.position, trailEffectLocation.forward, 1, true);                
            }
            
            // Example: a target 20 units away at speed 10 gives timerCache 2. After 0.5 s,
            // fuseTimer is 1.5 and curTimePercent is 0.25.
            curTimePercent = (timerCache - fuseTimer) / timerCache;
        
            currentPositionCache = Vector3.Lerp(startPositionCache, vecTarget, curTimePercent);
            // Horizontal position follows the straight line to the target while height comes from
            // the curve, so the curve alone shapes the arc.
            currentPositionCache.y = yCurve.Evaluate(curTimePercent) + yStart;
             transformCache.LookAt(currentPositionCache);
            transformCache.position = currentPositionCache;
        }


        // Ground height zero and an empty fuse both count as impact, so a shell that misses every
        // enemy still explodes.
        if(validHit || (transformCache.position.y <= 0 || fuseTimer <= 0))
        {

            // processHit is set by Explode and cleared in OnEnable. It stops later frames from
            // rescheduling Destroy and exploding again.
            if(processHit == false) {
                Invoke("Destroy", 0.5f);
                Explode();
                
            }            
        }
    }

    private void Explode() {
        model.SetActive(false);
        processHit = true;
        
        if(hitEffect != null) {
            hitEffect.Emit(hitEffectPosition.position, hitEffectPosition.forward, hitEffectEmit, true);
        }


        // A splashDamage of zero disables the area phase. A splashDelay of zero runs it in the
        // same frame.
        if(splashDamage != 0) {
            if(splashDelay != 0) {
                Invoke("DoSplashDamage", splashDelay);
            } else {
                DoSplashDamage();
            }
        }
    }

    void Destroy () {
        gameObject.SetActive(false);
        CancelInvoke();
    }

    public override void ValidHit(BaseEnemy enemy) {
        quantiyHit++;
        if(quantiyHit == 1) {
            enemy.DoDamage(this, damage * bonusDamage, typeOfDamage);
            ValidHit();
            // Explode sets processHit here, so Update does not explode the shell a second time
            // once validHit is true.
            Explode();
        }
    }

    private void DoSplashDamage() {
        if(splashEffect != null) {
            splashEffect.Emit(hitEffectPosition.position, Vector3.up, hitEffectEmit, true);
        }
        Collider[] enemiesInBlastRadius = Physics.OverlapSphere(transformCache.position, splashRange);
        foreach (Collider vacuum in enemiesInBlastRadius)
        {

            if(vacuum.tag == "Enemy") {
                vacuum.GetComponent<BaseEnemy>().DoDamage(this, splashDamage * bonusDamage, typeOfDamage);

                // A timeSlowLength of zero means the splash only deals damage.
                if(timeSlowLength != 0) {
                    vacuum.GetComponent<BaseEnemy>().ApplyTemporalField(timeSlowLength, timeSlowAmount);
                }
            }
        }
    }

    public override void ValidHit() {
        validHit = true;
        CancelInvoke();
        Invoke("Destroy", despawnTimer);
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
        vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.forward = start - target;

        vecTarget = target;
        startPositionCache = transformCache.position;

        distanceToTravel = (target - start).magnitude;

        fuseTimer = distanceToTravel / speed;
        timerCache = fuseTimer;

        curTimePercent = 0;
        // Launch height is the baseline that the curve offsets are added to.
        yStart = transformCache.position.y;
        Invoke("Destroy", LifeTime);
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
