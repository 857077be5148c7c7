/*
 * Enemy fireball moved by its Rigidbody along its facing, adding the player's speed at launch so a
 * faster player meets a faster shot. Fire and FireForward activate it, aim it and capture that
 * speed. FixedUpdate moves it until it hits, and Update applies damage and the hit effect once,
 * before Destroy deactivates it.
 */
using UnityEngine;

public class BossFlameBall : BaseEnemyProjectile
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
		this.transformCache.LookAt(target);
		this.playerSpeedOnActivate = SetStaticShipObject.rigidbody.velocity.magnitude;
	}

	public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
	{
	}

	public override void FireForward(Vector3 forward)
	{
		if (this.isActive())
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.transformCache.forward = forward;
		// Only this path clamps the added player speed, to between 0 and 4 units per second.
		this.playerSpeedOnActivate = Mathf.Clamp(SetStaticShipObject.rigidbody.velocity.magnitude, 0f, 4f);
	}

	private void Destroy()
	{
		this.gameObjectCache.SetActive(false);
	}

	private void Start()
	{
		base.Start();
		this.rb = base.GetComponent<Rigidbody>();
	}

	private void OnEnable()
	{
		base.OnEnable();
	}

	private void Update()
	{
		base.Update();
		if (!this.hitPlayer)
		{
			return;
		}
		if (this.processHit)
		{
			return;
		}
		// Disabling the collider first stops further contacts while the hit is handled.
		this.co.enabled = false;
		if (this.soundLoop != null)
		{
			this.soundLoop.Stop();
		}
		base.Invoke("Destroy", 0.5f);
		CombatController.combatcontroller.deductHealth((int)((float)this.damage * this.damageMultiplier), this.transformCache.position, false);
		this.processHit = true;
		if (this.hitParticle != null)
		{
			this.hitParticle.Emit(this.transformCache.position, -this.transformCache.forward, this.hitEffectEmit, true);
		}
	}

	private void FixedUpdate()
	{
		if (!this.hitPlayer)
		{
			// Speed is the base plus the captured player speed, scaled by the curve at the elapsed
			// share of lifetime; speed 10, player 3 and curve 0.5 give 6.5 units per second.
			this.rb.MovePosition(this.transformCache.position + this.transformCache.forward * Time.deltaTime * CombatController.combatcontroller.temporalFieldTimeSlowAmount * ((this.speed + this.playerSpeedOnActivate) * this.speedOverTime.Evaluate(this.LifeTime / this.timeToLive)));
		}
	}

	private Rigidbody rb;

	public AnimationCurve speedOverTime;

	private float playerSpeedOnActivate;

	public float despawnDistance;
}
