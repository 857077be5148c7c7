/*
 * A missile that flies from its launch point to a fixed target along a curved path, then explodes
 * and damages every enemy-tagged collider within a radius. The flight lasts a fuse time set by
 * distance and speed. SetCurves must supply at least the y curve before Update runs, and Fire sets
 * the start, target and fuse. Update then runs the fuse down, places the missile on the path and
 * emits its trail each frame. Both fuse end and a hit go through ValidHit, which explodes once,
 * hides the model and schedules deactivation.
 */
using UnityEngine;

public class MissileBarrageProjectile : BaseProjectile
{

    public float curveMultiplier = 2;
	public float xCurveMultiplier = 2;

	public float explosionRadius;
	public Transform particleHitPoint;
	public GameObject model;
    private Rigidbody rb;
    private float fuseTimer;
    private float timerCache;
    private float distanceToTravel;
    private float xStart;
    private float yStart;
    private float zStart;
    private float range;
    private float curveMultiplierOriginal;
    private float curTimePercent;
    private Vector3 startDirectionCache;
    private AnimationCurve xCurve;
    private AnimationCurve yCurve;
    private Vector3 currentPositionCache;
    private Vector3 positionOffSetCache;
    private Vector3 startPositionCache = new Vector3();
    private Quaternion startRotationQuatCache;
    [Header("Effects")]
    public string trailParticleTag;
    protected EffectsItem trailEffect;
    public Transform trailPosition;


    private float bonusExplosionRange = 1;


	public virtual void Start()
	{
        if (hitparticle != null)
        {
            hitparticle.SetActive(false);
        }

        if (hitEffect == null) { hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag); }
		if (trailEffect == null) { trailEffect = EffectsController.effectscontroller.GetParticleByID(trailParticleTag); }

    }

	void OnEnable () {

		base.OnEnable();
        if (!model.activeInHierarchy)
        {
            model.SetActive(true);
        }
        rb = GetComponent<Rigidbody>();


    }

	void Update () 
	{
		if (!validHit) 
		{
           
            // The fuse ends when the timer runs out or the path fraction reaches 1. This route
            // also raises quantiyHit, so a later enemy contact through ValidHit(enemy) cannot
            // explode a second time.
            if (fuseTimer > 0 && curTimePercent < 1)
            {
                fuseTimer -= Time.deltaTime;
                
            }

            else
            {
                quantiyHit++;
                ValidHit();
            }

            if (xCurve == null)
            {

                // Path fraction runs from 0 to 1: distance 30 and speed 10 give a 3-second fuse,
                // so 1.5 s after Fire the fraction is 0.5. Here y is replaced by the curve value,
                // so the curve sets an absolute height rather than an offset from the straight
                // line.
                curTimePercent = (timerCache - fuseTimer) / timerCache;
                currentPositionCache = Vector3.Lerp(startPositionCache, vecTarget, curTimePercent);
                currentPositionCache.y = yCurve.Evaluate(curTimePercent) * curveMultiplier;
                transformCache.LookAt(currentPositionCache);
                transformCache.position = currentPositionCache;
            }
            else
            {
                // With an x curve, both curves give a sideways and a vertical offset. The offset
                // is rotated by the cached start rotation and added to the straight-line point.
                curTimePercent = (timerCache - fuseTimer) / timerCache;
                currentPositionCache = Vector3.Lerp(startPositionCache, vecTarget, curTimePercent);

                positionOffSetCache = Vector3.zero;
                positionOffSetCache.y = yCurve.Evaluate(curTimePercent) * curveMultiplier;
                positionOffSetCache.x = xCurve.Evaluate(curTimePercent) * curveMultiplier;
                positionOffSetCache = startRotationQuatCache * positionOffSetCache;

                currentPositionCache += positionOffSetCache;
                // Facing the new point before moving there turns the missile along its direction
                // of travel.
                transformCache.LookAt(currentPositionCache);
                transformCache.position = currentPositionCache;
            }
            trailEffect.Emit(trailPosition.position, trailPosition.forward, 1, true);
        }
	}

    void Destroy()
    {
        gameObject.SetActive(false);
        CancelInvoke();
    }

	void ExplodeMissile()
	{
		hitEffect.Emit(particleHitPoint.position, -transformCache.forward, hitEffectEmit, true);
		DealDamage();
	}

	void DealDamage()
	{
		// The radius is explosionRadius times bonusExplosionRange, which this class keeps at 1.
		// Each collider tagged Enemy is damaged on its own, so an enemy with several such
		// colliders is hit once per collider.
		Collider[] cols = Physics.OverlapSphere(particleHitPoint.position, explosionRadius * bonusExplosionRange);
	
		foreach (Collider col in cols) 
		{
			if (col.tag == "Enemy") {
                col.GetComponent<BaseEnemy>().DoDamage(this, damage*bonusDamage, typeOfDamage);
			}
		}
	}
    
    public override void ValidHit(BaseEnemy enemy)
    {
        quantiyHit++;
        // Only the first contact explodes; the fuse path in Update counts toward this total too.
        if (quantiyHit == 1)
        {
            ValidHit();
        }
    }


    public override void ValidHit()
    {
        // Cancels the lifetime Destroy from Fire, so deactivation instead waits despawnTimer after
        // the explosion.
        CancelInvoke();

        ExplodeMissile();
        model.SetActive(false);

        validHit = true;
        Invoke("Destroy", despawnTimer);
        
    }

    public void SetCurves(AnimationCurve newYCurve, AnimationCurve newXCurve = null)
    {
        // The int overload of Random.Range excludes its upper bound, so this flips the curve side
        // with even odds. The flip stays on the field for later firings.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            curveMultiplier *= -1;
        }
        yCurve = newYCurve;
        xCurve = newXCurve;
    }

    public void SetRange(float newRange)
    {
        range = newRange;
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
		vecTarget = target;
        gameObject.SetActive(true);
        transform.position = start;
        transform.LookAt(target);
        startPositionCache = start;
		startDirectionCache = (target - start).normalized;
        startRotationQuatCache = Quaternion.Euler(startDirectionCache);

        distanceToTravel = (target - start).magnitude;
        // The fuse is the travel time at constant speed; timerCache keeps the full value for the
        // path fraction in Update.
        fuseTimer = distanceToTravel / speed;
        timerCache = fuseTimer;
        curTimePercent = 0;
        xStart = start.x;
        yStart = start.y;
        zStart = start.z;
        Invoke("Destroy", LifeTime * bonusRange);
    }
}
