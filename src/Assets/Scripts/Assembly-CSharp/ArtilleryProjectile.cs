/*
 * Lobbed enemy shot that flies from its firing point to the ship position captured at launch. It
 * follows a straight ground path, takes its height from an animation curve, and explodes to damage
 * the player within a radius. FireForward sets the start, target and fuse. Update then burns the
 * fuse each frame and places the shot along the arc. Detonation runs once through Explode and
 * DealDamage, and Destroy deactivates the object half a second later.
 */
using UnityEngine;

public class ArtilleryProjectile : BaseEnemyProjectile
{
	public override void Fire(GameObject target)
	{
	}

	public override void Fire(Vector3 target)
	{
		if (this.isActive())
		{
			return;
		}
		base.gameObject.SetActive(true);
		base.transform.LookAt(target);
		if (this.emitEffectOnFire && this.emitEffectOnFireEffect != null)
		{
			this.emitEffectOnFireEffect.Emit(this.transformCache.position, this.transformCache.forward, 1, true);
		}
	}

	public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
	{
	}

	private void Start()
	{
		base.Start();
		if (this.emitEffectOnFireString != string.Empty)
		{
			this.emitEffectOnFireEffect = EffectsController.effectscontroller.GetParticleByID(this.emitEffectOnFireString);
		}
	}

	private void OnEnable()
	{
		base.OnEnable();
		if (this.effect != null)
		{
			this.effect.SetActive(true);
		}
	}

	private void Update()
	{
		base.Update();
		if (!this.hitPlayer)
		{
			if (this.fuseTimer > 0f && this.curTimePercent < 1f)
			{
				this.fuseTimer -= Time.deltaTime * CombatController.combatcontroller.temporalFieldTimeSlowAmount;
			}
			// Fraction of flight elapsed, 0 at launch and 1 when the fuse is spent; with a 3 s
			// fuse and 1.5 s gone it is 0.5, so the shot sits halfway along the line.
			this.curTimePercent = (this.timerCache - this.fuseTimer) / this.timerCache;
			this.currentPositionCache = Vector3.Lerp(this.startPositionCache, this.vecTarget, this.curTimePercent);
			// Height is replaced by the curve value plus the launch height, so a curve that is
			// zero at both ends starts and lands at the launch height.
			this.currentPositionCache.y = this.yCurve.Evaluate(this.curTimePercent) + this.yStart;
			this.transformCache.LookAt(this.currentPositionCache);
			this.transformCache.position = this.currentPositionCache;
		}
		// The shot keeps flying only while it has not hit, is above height zero and still has fuse
		// left; if any of these fails, it detonates.
		if (!this.hitPlayer && this.transformCache.position.y > 0f && this.fuseTimer > 0f)
		{
			return;
		}
		// processHit stops the explosion and damage from repeating on later frames before the
		// scheduled Destroy runs.
		if (this.processHit)
		{
			return;
		}
		this.co.enabled = false;
		if (this.soundLoop != null)
		{
			this.soundLoop.Stop();
		}
		base.Invoke("Destroy", 0.5f);
		this.Explode();
		this.processHit = true;
		if (this.effect != null)
		{
			this.effect.SetActive(false);
		}
	}

	private void Explode()
	{
		if (this.hitParticle != null)
		{
			this.hitParticle.Emit(this.transformCache.position, -this.transformCache.forward, this.hitEffectEmit, true);
		}
		this.DealDamage();
	}

	private void DealDamage()
	{
		Collider[] array = Physics.OverlapSphere(this.transformCache.position, this.explosionRadius);
		for (int i = 0; i < array.Length; i++)
		{
			// Each overlapping collider tagged Player deducts damage once; the scaled amount is
			// truncated, so 10 × 1.25 gives 12.
			if (array[i].tag == "Player")
			{
				CombatController.combatcontroller.deductHealth((int)((float)this.damage * this.damageMultiplier), this.transformCache.position, false);
			}
		}
	}

	private void Destroy()
	{
		this.gameObjectCache.SetActive(false);
	}

	public override void FireForward(Vector3 forward)
	{
		if (this.isActive())
		{
			return;
		}
		base.gameObject.SetActive(true);
		base.transform.forward = forward;
		this.vecTarget = SetStaticShipObject.shipTransformCache.position;
		this.startPositionCache = this.transformCache.position;
		this.distanceToTravel = (SetStaticShipObject.shipTransformCache.position - this.transformCache.position).magnitude;
		// Fuse equals flight time at constant ground speed: 30 units at speed 10 gives 3 s, which
		// also sets how long the arc lasts.
		this.fuseTimer = this.distanceToTravel / this.speed;
		this.timerCache = this.fuseTimer;
		this.curTimePercent = 0f;
		this.yStart = this.transformCache.position.y;
	}

	public GameObject effect;

	public bool emitEffectOnFire;

	public string emitEffectOnFireString;

	private EffectsItem emitEffectOnFireEffect;

	[Header("Artillery")]
	public AnimationCurve yCurve;

	public float explosionRadius;

	private float fuseTimer;

	private float timerCache;

	private float distanceToTravel;

	private float yStart;

	private float range;

	private float curTimePercent;

	private Vector3 currentPositionCache = default(Vector3);

	private Vector3 startPositionCache = default(Vector3);

	private Vector3 vecTarget = default(Vector3);
}
