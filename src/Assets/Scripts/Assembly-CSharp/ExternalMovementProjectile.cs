/*
 * Enemy projectile that never moves itself, so other code must change its position. All three Fire
 * overloads are empty: only FireForward activates and orients it. On enable it shows its effect
 * and can play audio. On the first hit it applies damage, stops its sound and effect, emits the
 * hit particle and deactivates after half a second.
 */
using UnityEngine;

public class ExternalMovementProjectile : BaseEnemyProjectile
{
	public override void Fire(GameObject target)
	{
	}

	public override void Fire(Vector3 target)
	{
	}

	public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
	{
	}

	private void Start()
	{
		base.Start();
	}

	private void OnEnable()
	{
		base.OnEnable();
		if (this.effect != null)
		{
			this.effect.SetActive(true);
		}
		if (this.playAudioOnEnable && this.onEnableAudio != null)
		{
			this.onEnableAudio.Play();
		}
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
		this.co.enabled = false;
		if (this.soundLoop != null)
		{
			this.soundLoop.Stop();
		}
		base.Invoke("Destroy", 0.5f);
		CombatController.combatcontroller.deductHealth((int)((float)this.damage * this.damageMultiplier), this.transformCache.position, false);
		// Set after damage so later frames return early above and the player is hit once per
		// activation.
		this.processHit = true;
		if (this.effect != null)
		{
			this.effect.SetActive(false);
		}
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

	public AudioSource onEnableAudio;

	public bool playAudioOnEnable;
}
