/*
 * Straight-flying boss shot that moves along its facing each frame, can trail a particle effect,
 * and damages the player once on contact. Fire and FireForward activate and aim the object. Update
 * moves it and emits the trail until hitPlayer becomes true. It then applies damage, hides the
 * effect object and schedules Destroy to deactivate it after half a second.
 */
using UnityEngine;

public class BossProjectile : BaseEnemyProjectile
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
	}

	public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
	{
	}

	private void Start()
	{
		base.Start();
		// The particle is looked up by tag only when none was assigned and the tag is not empty.
		if (this.effectParticle == null && this.effectEmitTag != string.Empty)
		{
			this.effectParticle = EffectsController.effectscontroller.GetParticleByID(this.effectEmitTag);
		}
	}

	private void OnEnable()
	{
		base.OnEnable();
		this.effect.SetActive(true);
	}

	private void Update()
	{
		base.Update();
		if (!this.hitPlayer)
		{
			this.transformCache.position += this.transformCache.forward * Time.deltaTime * this.speed * CombatController.combatcontroller.temporalFieldTimeSlowAmount;
		}
		if (this.effectParticle != null && !this.hitPlayer)
		{
			Debug.Log("Effect particle isnt null");
			// A positive interval emits once the counter exceeds it, so an interval of 3 emits on
			// every fourth frame; zero or less emits every frame.
			if (this.emitHitEffectEveryFrames > 0)
			{
				this.emitframecounter++;
				if (this.emitframecounter > this.emitHitEffectEveryFrames)
				{
					this.effectParticle.Emit(this.effectEmitLocation.position, this.effectEmitLocation.forward, 1, true);
					this.emitframecounter = 0;
					Debug.Log("Effect particle emitting");
				}
			}
			else
			{
				this.effectParticle.Emit(this.effectEmitLocation.position, this.effectEmitLocation.forward, 1, true);
			}
		}
		// Everything below runs only after a hit, and processHit limits it to one time.
		if (!this.hitPlayer)
		{
			return;
		}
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
		CombatController.combatcontroller.deductHealth((int)((float)this.damage * this.damageMultiplier), this.transformCache.position, false);
		this.processHit = true;
		this.effect.SetActive(false);
		if (this.hitParticle != null)
		{
			this.hitParticle.Emit(this.transformCache.position, -this.transformCache.forward, this.hitEffectEmit, true);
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
	}

	public GameObject effect;

	private int emitframecounter;
}
