/*
 * Runs one boss's health, movement and death on top of BossBase and sends every visible reaction
 * to ShivaEffects.instance. DoDamage lowers health and adds to a decaying damage total exposed
 * through InDanger. Each Update samples speed and facing angles, toggles the engine trails,
 * strafes when slow and aimed at the player, reports health to an objective slider, keeps the
 * active damage props in step with health, and sets the pathfinding agent's speed and turning.
 * StareAtPlayerAndReverse and ActivateBoosters override movement values cached at Start, and timed
 * Invoke calls restore them. Once health reaches zero, the next Update runs the death sequence
 * once and deactivates the object.
 */
using Pathfinding;
using System;
using UnityEngine;

public class ShivaEndless : BossBase
{
	/// <summary>
	/// A projectile not flagged fullDamageBoss removes its fixed bossDamage instead of the passed
	/// damage. The flinch threshold and the danger total still use the passed damage, so a 5000 hit
	/// with bossDamage 100 removes 100 health but still calls TakeDamage.
	/// </summary>
	public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage)
	{
		if (proj != null && !proj.fullDamageBoss)
		{
			this.health -= (float)proj.bossDamage;
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
			{
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, (float)proj.bossDamage);
			}
		}
		else
		{
			this.health -= damage;
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
			{
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage);
			}
		}
		if (this.health <= 0f)
		{
			this.isDead = true;
		}
		if (damage > 3000f)
		{
			ShivaEffects.instance.TakeDamage();
		}
		this.UpdateDangerDamage(damage);
		// The overlay divides by startHealth alone, while the health bar divides by startHealth *
		// healthMultiplier, so they show different fractions when the multiplier isn't 1.
		ShivaEffects.instance.AdjustDamageOverlay(1f - this.health / this.startHealth);
		if (this.healthBar != null)
		{
			this.healthBar.UpdateSlider(this.health / (this.startHealth * this.healthMultiplier));
		}
	}

	/// <summary>
	/// Caches the base movement values so the temporary overrides can be undone exactly.
	/// </summary>
	private new void Start()
	{
		base.Start();
		ShivaEndless.instance = this;
		this.aiTarget = this.aiAgent.target.transform;
		this.aiAgent.canMove = true;
		this.aiAgent.canSearch = true;
		this.canAttack = true;
		this.speedCache = this.speed;
		this.angrySpeedCache = this.angrySpeed;
		this.slowDownDistanceCache = this.aiAgent.slowdownDistance;
		this.endReachedDistanceCache = this.aiAgent.endReachedDistance;
		this.rotationSpeedCache = this.rotationSpeed;
		this.angryRotationSpeedCache = this.angryRotationSpeed;
		// Deferred because AfterStart reads ShivaEffects.instance, which that component assigns in
		// its own Start.
		base.Invoke("AfterStart", 0.05f);
	}

	private void AfterStart()
	{
		this.damageEffectCount = ShivaEffects.instance.damageEffects.Length;
		this.remainingDamageEffectCount = this.damageEffectCount;
	}

	/// <summary>
	/// Reverses at reverseSpeed with the agent's slow-down and stop distances set to zero.
	/// Cancelling any pending GoForwardAgain first means each new call restarts the timer rather
	/// than an older timer ending the reverse early.
	/// </summary>
	public void StareAtPlayerAndReverse(float reverseFor)
	{
		this.speed = this.reverseSpeed;
		this.angrySpeed = this.reverseSpeed;
		this.aiAgent.slowdownDistance = 0f;
		this.aiAgent.endReachedDistance = 0f;
		base.CancelInvoke("GoForwardAgain");
		base.Invoke("GoForwardAgain", reverseFor);
	}

	private void GoForwardAgain()
	{
		this.speed = this.speedCache;
		this.angrySpeed = this.angrySpeedCache;
		this.aiAgent.slowdownDistance = this.slowDownDistanceCache;
		this.aiAgent.endReachedDistance = this.endReachedDistanceCache;
	}

	/// <summary>
	/// Works like StareAtPlayerAndReverse, but also drops turning to 1 and sets boostersOn; a
	/// repeated call extends the boost from the latest call.
	/// </summary>
	public void ActivateBoosters(float boostFor)
	{
		this.speed = this.boosterSpeed;
		this.angrySpeed = this.boosterSpeed;
		this.aiAgent.slowdownDistance = 0f;
		this.aiAgent.endReachedDistance = 0f;
		this.rotationSpeed = 1f;
		this.angryRotationSpeed = 1f;
		this.boostersOn = true;
		base.CancelInvoke("StopBoostin");
		base.Invoke("StopBoostin", boostFor);
	}

	/// <summary>
	/// Restores every cached value, sets the recency timer to 2 and stops the booster trails.
	/// </summary>
	private void StopBoostin()
	{
		this.speed = this.speedCache;
		this.angrySpeed = this.angrySpeedCache;
		this.aiAgent.slowdownDistance = this.slowDownDistanceCache;
		this.aiAgent.endReachedDistance = this.endReachedDistanceCache;
		this.rotationSpeed = this.rotationSpeedCache;
		this.angryRotationSpeed = this.angryRotationSpeedCache;
		this.boostersOn = false;
		this.ramBlinkJustFiredTimer = 2f;
		ShivaEffects.instance.DeactivateBoosters();
	}

	public float GetShivaAngleToPlayer()
	{
		return this.shivaToPlayerAngle;
	}

	public float GetPlayerAngleToShiva()
	{
		return this.playerToShivaAngle;
	}

	/// <summary>
	/// Tests only the speed sampled in the latest Update.
	/// </summary>
	public bool HasMovedMuchLately()
	{
		return this.shivaCurrentVelocity > 0.5f;
	}

	/// <summary>
	/// Update resets the total once it exceeds 10000, so this is true only when damage added since
	/// the last Update pushed it past that.
	/// </summary>
	public bool InDanger()
	{
		return this.damageTriggerCache > 10000f;
	}

	public float GetRamBlinkRecency()
	{
		return this.ramBlinkJustFiredTimer;
	}

	public void UpdateDangerDamage(float damage)
	{
		this.damageTriggerCache += damage;
	}

	/// <summary>
	/// A coin flip picks the side at the start of each strafing run and holds it until Update ends
	/// the run; force is added on every call.
	/// </summary>
	private void Strafe()
	{
		if (!this.strafing)
		{
			this.strafeLeft = (UnityEngine.Random.Range(0f, 1f) > 0.5f);
			this.strafing = true;
		}
		if (this.strafeLeft)
		{
			this.rb.AddForce(this.transformCache.right * this.strafeForce * -1f);
			return;
		}
		this.rb.AddForce(this.transformCache.right * this.strafeForce);
	}

	public void SetSkin(string type)
	{
		ShivaEffects.instance.SwapMaterial(type);
	}

	private void Update()
	{
		if (!this.startAttack)
		{
			this.startAttack = true;
		}
		if (!this.startAttack)
		{
			return;
		}
		if (this.damageTriggerCache > 0f)
		{
			// Drains 1000 per second, so a total of 5000 empties in five seconds if no more damage
			// arrives.
			this.damageTriggerCache -= 1000f * Time.deltaTime;
			if (this.damageTriggerCache > 10000f)
			{
				this.damageTriggerCache = 0f;
			}
		}
		this.shivaCurrentVelocity = this.aiAgent.RBVelocity();
		// 0 degrees means the player's nose points straight at the boss; the next line makes the
		// same test from the boss's side.
		this.playerToShivaAngle = Vector3.Angle(SetStaticShipObject.shipTransformCache.forward, this.transformCache.position - SetStaticShipObject.shipTransformCache.position);
		this.shivaToPlayerAngle = Vector3.Angle(this.transformCache.forward, SetStaticShipObject.shipTransformCache.position - this.transformCache.position);
		if (this.shivaCurrentVelocity > 0.15f)
		{
			ShivaEffects.instance.ActivateEngines();
		}
		else
		{
			ShivaEffects.instance.DeactivateEngines();
		}
		// Moving fast ends a strafe. Otherwise the boss strafes while facing the player within
		// strafeDegreesCutOff and the agent may move.
		if (this.shivaCurrentVelocity > this.strafeSpeedCutOff)
		{
			this.strafing = false;
		}
		else if (this.shivaToPlayerAngle < this.strafeDegreesCutOff && this.aiAgent.canMove)
		{
			this.Strafe();
		}
		// The slider is borrowed on the first Update and reported from then on.
		if (!this.objs)
		{
			this.objs = GuiController.report.GetFreeObjectiveSlider();
			this.objs.SetObjectiveName(this.objectiveSliderName);
		}
		else
		{
			this.objs.ReportPercentage(this.health / (this.startHealth * this.healthMultiplier));
		}
		base.Update();
		if (this.messages.Contains(BossWeaponMessage.Angry))
		{
			this.angry = true;
			this.aiAgent.speed = this.angrySpeed;
			this.aiAgent.turningSpeed = this.angryRotationSpeed;
		}
		this.healthPercentage = this.health / this.startHealth;
		// The target number of active props is the count minus the truncated health share. With 8
		// props at 60% health, (int)4.8 = 4, so while the counter is above 4 one prop is added per
		// frame. Healing to 90% gives 7, and props are then removed one per frame. The counter
		// changes only when ShivaEffects succeeds.
		if (Mathf.Ceil((float)((int)(this.healthPercentage * (float)this.damageEffectCount))) < (float)this.remainingDamageEffectCount)
		{
			if (ShivaEffects.instance.IncreaseDamageEffects())
			{
				this.remainingDamageEffectCount--;
			}
		}
		else if (Mathf.Ceil((float)((int)(this.healthPercentage * (float)this.damageEffectCount))) > (float)this.remainingDamageEffectCount && ShivaEffects.instance.DecreaseDamageEffects())
		{
			this.remainingDamageEffectCount++;
		}
		// The base speeds are scaled by the blocking weapon if one is set, else by bwcache; the
		// main menu freezes the agent.
		if (!this.isDead && this.canAttack)
		{
			if (this.blocking)
			{
				this.aiAgent.speed = this.speed * this.blocking.movementSpeed;
				this.aiAgent.turningSpeed = this.rotationSpeed * this.blocking.rotationSpeed;
			}
			else if (this.bwcache)
			{
				this.aiAgent.speed = this.speed * this.bwcache.movementSpeed;
				this.aiAgent.turningSpeed = this.rotationSpeed * this.bwcache.rotationSpeed;
			}
			else
			{
				this.aiAgent.speed = this.speed;
				this.aiAgent.turningSpeed = this.rotationSpeed;
			}
			if (ShipController.control.isMainMenu)
			{
				this.aiAgent.speed = 0f;
				this.aiAgent.turningSpeed = 0f;
				return;
			}
		}
		else if (this.isDead && !this.deathSequence)
		{
			// deathSequence keeps this branch to one run: it stops the agent, interrupts and
			// destroys each weapon, records the position in endless mode, and deactivates the
			// object.
			this.deathSequence = true;
			if (this.objs)
			{
				GuiController.report.ReturnObjectiveSlider(this.objs);
			}
			this.aiAgent.canMove = false;
			this.aiAgent.canSearch = false;
			this.canAttack = false;
			for (int i = 0; i < this.weapons.Length; i++)
			{
				this.weapons[i].Interrupt();
				UnityEngine.Object.Destroy(this.weapons[i]);
			}
			if (this.bwcache != null)
			{
				UnityEngine.Object.Destroy(this.bwcache);
			}
			if (this.blocking != null)
			{
				UnityEngine.Object.Destroy(this.blocking);
			}
			ShivaEffects.instance.EndDeath();
			if (this.deathEffect != null)
			{
				this.deathEffect.Emit(this.transformCache.position, this.transformCache.forward, 1, true);
			}
			if (EndlessController.instance != null && EndlessController.instance.insideEndless)
			{
				EndlessController.instance.lastKilledLocation = this.transformCache.position;
			}
			this.ShivaFinish();
		}
	}

	/// <summary>
	/// Plays only the final death animation and sound; the death sequence in Update does not call
	/// it.
	/// </summary>
	public void StartFinalDeath()
	{
		ShivaEffects.instance.FinalDeath();
	}

	public void ShivaFinish()
	{
		this.DropResources();
		this.DisableMeshes();
		this.DisableMovementMeshes();
		this.DisableDamageEffects();
		if (this.icon != null)
		{
			this.icon.SetActive(false);
		}
		if (this.collider != null)
		{
			this.collider.enabled = false;
		}
		base.gameObject.SetActive(false);
	}

	private void DisableDamageEffects()
	{
	}

	/// <summary>
	/// Returns the borrowed slider whenever the object is disabled, including from ShivaFinish.
	/// </summary>
	public void OnDisable()
	{
		if (this.objs)
		{
			GuiController.report.ReturnObjectiveSlider(this.objs);
		}
	}

	public bool startAttack;

	public bool canAttack;

	public float speed;

	public float angrySpeed;

	public float reverseSpeed;

	public float boosterSpeed;

	public float rotationSpeed;

	public float angryRotationSpeed;

	public float strafeForce;

	private bool strafing;

	public float strafeDegreesCutOff = 15f;

	public float strafeSpeedCutOff = 4f;

	public bool boostersOn;

	private ObjectiveSlider objs;

	private Transform aiTarget;

	public float healthPercentage;

	private int damageEffectCount;

	private int remainingDamageEffectCount;

	private bool angry;

	private bool deathSequence;

	public static ShivaEndless instance;

	private bool strafeLeft = true;

	private float speedCache;

	private float angrySpeedCache;

	public string objectiveSliderName = "Shiva, God of Beasts";

	private float shivaCurrentVelocity;

	private float shivaToPlayerAngle;

	private float playerToShivaAngle;

	private float damageTriggerCache;

	public SphereCollider projectileDetector;

	private float slowDownDistanceCache;

	private float endReachedDistanceCache;

	private float rotationSpeedCache;

	private float angryRotationSpeedCache;

	/// <summary>
	/// Set to 2 when a boost ends and returned by GetRamBlinkRecency.
	/// </summary>
	private float ramBlinkJustFiredTimer;
}
