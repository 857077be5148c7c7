/*
 * Sky beam that tracks the player's ship, firing for a set time when the ship is slow and outside
 * every safe zone, then cooling down. Every tenth frame Update applies shard upgrades, switches
 * between normal and overclock settings by whether the ship is inside an overclock zone, and calls
 * FireBeam when CanFire allows. FireBeam places the beam near the ship and starts ManageBeam,
 * which chases the ship and damages it when close. StopBeam, invoked after the fire time, ends
 * that loop and starts the cooldown. The *Cache fields hold whichever set of values is in force.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrbitalCannon : MonoBehaviour
{
	private void Start()
	{
		// An effect is stored only when its tag is set and the lookup finds it; otherwise the
		// field stays null, and the emit code checks for that.
		if (this.groundHitEffectTag != null && EffectsController.effectscontroller.GetParticleByID(this.groundHitEffectTag) != null)
		{
			this.groundHitEffect = EffectsController.effectscontroller.GetParticleByID(this.groundHitEffectTag);
		}
		if (this.playerHitEffectTag != null && EffectsController.effectscontroller.GetParticleByID(this.playerHitEffectTag) != null)
		{
			this.playerHitEffect = EffectsController.effectscontroller.GetParticleByID(this.playerHitEffectTag);
		}
		if (this.flagSetAfterFirstFire != null)
		{
			this.setAfterFirstFire = StoryController.controller.findFlagByTag(this.flagSetAfterFirstFire);
		}
		if (this.flagSetAfterFireConditional != null)
		{
			this.setAfterFireConditional = StoryController.controller.findFlagByTag(this.flagSetAfterFireConditional);
		}
		if (this.flatFireCondition != null)
		{
			this.fireCondition = StoryController.controller.findFlagByTag(this.flatFireCondition);
		}
		if (this.disableBeamOnFlag != null)
		{
			this.flagDisableBeam = StoryController.controller.findFlagByTag(this.disableBeamOnFlag);
		}
		if (this.firstPillarDeadFlagTag != null)
		{
			this.firstPillarDeadFlag = StoryController.controller.findFlagByTag(this.firstPillarDeadFlagTag);
		}
		if (this.secondPillarDeadFlagTag != null)
		{
			this.secondPillarDeadFlag = StoryController.controller.findFlagByTag(this.secondPillarDeadFlagTag);
		}
		if (this.thirdPillarDeadFlagTag != null)
		{
			this.thirdPillarDeadFlag = StoryController.controller.findFlagByTag(this.thirdPillarDeadFlagTag);
		}
		if (this.disableGOOnFlagTag != null)
		{
			this.disableGOOnFlag = StoryController.controller.findFlagByTag(this.disableGOOnFlagTag);
		}
		// Radii are squared once so later checks can compare against sqrMagnitude without a square
		// root; a safe zone size of 20 becomes 400.
		this.safeZoneDistanceCache = Mathf.Pow(this.safeZoneSize, 2f);
		this.overclockZoneSizeCache = Mathf.Pow(this.overclockZoneSize, 2f);
		this.damageDistanceCache = Mathf.Pow(this.damageDistance, 2f);
		this.fireSpeedGateCache = this.fireSpeedGate;
		this.beamMoveSpeedCache = this.beamMoveSpeed;
		this.beamFireTimeCache = this.beamFireTime;
		this.beamCooldownCache = this.beamCooldown;
		// StopBeam also starts the cooldown, so the first shot can come only after beamCooldown
		// seconds.
		this.StopBeam();
	}

	/// <summary>
	/// CheckOverclockAreas calls this when a zone disappears. It widens the beam's random offset
	/// and strengthens the overclock values, which take effect at the next SetOverclock. The pillar
	/// flag is chosen by how many zones remain before removal: with three zones, the first loss
	/// sets the first flag, then the second and third.
	/// </summary>
	public void IncreaseInaccuracy()
	{
		this.inaccuracyMod += 0.2f;
		this.overclockBeamCooldown -= 0.1f;
		this.overclockBeamFireTime -= 0.1f;
		this.overclockZoneSize += 20f;
		this.overclockBeamMoveSpeed += 2f;
		// The squared size must be recomputed because CheckOverclockAreas compares against the
		// cached square.
		this.overclockZoneSizeCache = Mathf.Pow(this.overclockZoneSize, 2f);
		this.overclockFireSpeedGate += 1f;
		if (!this.firstPillarDeadFlag.set && this.overclockZones.Count == 3)
		{
			this.firstPillarDeadFlag.set = true;
		}
		else if (!this.secondPillarDeadFlag.set && this.overclockZones.Count == 2)
		{
			this.secondPillarDeadFlag.set = true;
		}
		else if (!this.thirdPillarDeadFlag.set && this.overclockZones.Count == 1)
		{
			this.thirdPillarDeadFlag.set = true;
		}
	}

	/// <summary>
	/// Firing needs: no cooldown; the disable flag unset unless overclocked; no story or combat
	/// block; no beam already firing; ship speed below the current gate; and the ship outside every
	/// safe zone.
	/// </summary>
	private bool CanFire()
	{
		if (this.onCooldown)
		{
			return false;
		}
		if (this.flagDisableBeam != null && this.flagDisableBeam.set && !this.overclocked)
		{
			return false;
		}
		if (StoryController.controller.BusyWithStory() || !CombatController.combatcontroller.CanEnemyFire() || CombatController.combatcontroller.IsPlayerDead())
		{
			return false;
		}
		if (!this.beamFiring && SetStaticShipObject.rigidbody.velocity.magnitude < this.fireSpeedGateCache)
		{
			for (int i = 0; i < this.safeZones.Length; i++)
			{
				if (SetStaticShipObject.shipTransformCache != null)
				{
					this.distanceCache = SetStaticShipObject.shipTransformCache.position - this.safeZones[i].position;
				}
				this.magnitudeCache = this.distanceCache.sqrMagnitude;
				// A ship 15 units from a zone of size 20 gives 225 against 400, so the cannon
				// holds fire.
				if (this.magnitudeCache < this.safeZoneDistanceCache)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	private void Update()
	{
		this.checkPlayerFrameCounter++;
		if (this.checkPlayerFrameCounter < this.checkPlayerFrameLimit)
		{
			return;
		}
		// Deactivating the object stops later Update calls, but the rest of this check still runs
		// this time.
		if (this.disableGOOnFlag != null && this.disableGOOnFlag.set)
		{
			base.gameObject.SetActive(false);
		}
		this.checkPlayerFrameCounter = 0;
		// Shard upgrades run first so that UnsetOverclock below copies the raised base values into
		// the caches.
		this.CheckShardMultipliers();
		if (this.CheckOverclockAreas())
		{
			this.SetOverclock();
		}
		else
		{
			this.UnsetOverclock();
		}
		if (this.CanFire())
		{
			this.FireBeam();
		}
	}

	private void CheckShardMultipliers()
	{
		// shardsChecked counts the shards already applied, so each new shard adds its bonus once;
		// going from 0 to 2 shards adds 0.5 to move speed and 0.2 s to fire time.
		while (this.shardsChecked < ShipController.control.shardsAttained)
		{
			this.shardsChecked++;
			this.beamMoveSpeed += 0.25f;
			this.beamMoveSpeedCache = this.beamMoveSpeed;
			this.beamFireTime += 0.1f;
			this.beamFireTimeCache = this.beamFireTime;
		}
	}

	private bool CheckOverclockAreas()
	{
		for (int i = 0; i < this.overclockZones.Count; i++)
		{
			// An inactive zone raises inaccuracy while still counted, is removed, and ends the
			// check with overclock off for this cycle, so at most one zone is removed per check.
			if (!this.overclockZones[i].gameObject.activeSelf)
			{
				this.IncreaseInaccuracy();
				this.overclockZones.Remove(this.overclockZones[i]);
				return false;
			}
			if (SetStaticShipObject.shipTransformCache != null)
			{
				this.distanceCache = SetStaticShipObject.shipTransformCache.position - this.overclockZones[i].position;
			}
			this.magnitudeCache = this.distanceCache.sqrMagnitude;
			// The first zone found containing the ship ends the search with overclock on.
			if (this.magnitudeCache < this.overclockZoneSizeCache)
			{
				return true;
			}
		}
		return false;
	}

	private void SetOverclock()
	{
		// SetOverclock and UnsetOverclock swap every cached setting together, and overclocked also
		// lets the beam fire past the disable flag.
		this.fireSpeedGateCache = this.overclockFireSpeedGate;
		this.beamMoveSpeedCache = this.overclockBeamMoveSpeed;
		this.beamFireTimeCache = this.overclockBeamFireTime;
		this.beamCooldownCache = this.overclockBeamCooldown;
		this.overclocked = true;
	}

	private void UnsetOverclock()
	{
		this.fireSpeedGateCache = this.fireSpeedGate;
		this.beamMoveSpeedCache = this.beamMoveSpeed;
		this.beamFireTimeCache = this.beamFireTime;
		this.beamCooldownCache = this.beamCooldown;
		this.overclocked = false;
	}

	private void FireBeam()
	{
		// Setting this first keeps CanFire false until StopBeam clears it.
		this.beamFiring = true;
		if (!this.firstFire)
		{
			this.firstFire = true;
			if (this.setAfterFirstFire != null)
			{
				this.setAfterFirstFire.set = true;
			}
		}
		if (this.setAfterFireConditional != null && !this.setAfterFireConditional.set && this.fireCondition != null && this.fireCondition.set)
		{
			this.setAfterFireConditional.set = true;
		}
		if (!this.beamStartAudio.isPlaying)
		{
			this.beamStartAudio.Play();
		}
		if (!this.beamLoopAudio.isPlaying)
		{
			this.beamLoopAudio.Play();
		}
		// Each axis gets an offset of up to inaccuracyMod × 10 either way, so 0.4 places the beam
		// within ±4 units of the ship in x and z.
		this.beam.transform.SetPositionX(SetStaticShipObject.shipTransformCache.position.x + UnityEngine.Random.Range(this.inaccuracyMod * -1f, this.inaccuracyMod) * 10f);
		this.beam.transform.SetPositionZ(SetStaticShipObject.shipTransformCache.position.z + UnityEngine.Random.Range(this.inaccuracyMod * -1f, this.inaccuracyMod) * 10f);
		this.beam.GetComponent<MeshRenderer>().enabled = true;
		this.beamEffects.Play();
		base.StartCoroutine(this.ManageBeam());
		// The fire time is read now, so an overclock switch during the beam does not change its
		// length.
		base.Invoke("StopBeam", this.beamFireTimeCache);
	}

	/// <summary>
	/// Loops once per frame while beamFiring is true; the move speed cache is read each frame, so
	/// overclock changes apply mid-beam.
	/// </summary>
	private IEnumerator ManageBeam()
	{
		while (this.beamFiring)
		{
			this.groundHitEffectTimeCache += Time.deltaTime;
			if (this.groundHitEffectTimeCache > this.groundHitEffectWaitTime)
			{
				this.groundHitEffectTimeCache = 0f;
				// Ground effects are limited to one per groundHitEffectWaitTime, placed where a
				// downward ray from the beam meets the ground layer, ignoring triggers.
				this.beamRay = new Ray(this.beam.transform.position, Vector3.up * -1f);
				if (Physics.Raycast(this.beamRay, out this.beamRayHit, float.PositiveInfinity, this.groundLayerMask, QueryTriggerInteraction.Ignore) && this.groundHitEffect != null)
				{
					this.groundHitEffect.Emit(this.beamRayHit.point, Vector3.up, 1, true);
				}
			}
			this.speedCache = this.beamMoveSpeedCache * Time.deltaTime;
			this.beam.transform.position = Vector3.MoveTowards(this.beam.transform.position, SetStaticShipObject.shipTransformCache.position, this.speedCache);
			if (SetStaticShipObject.shipTransformCache != null)
			{
				this.distanceCache = SetStaticShipObject.shipTransformCache.position - this.beam.transform.position;
			}
			this.magnitudeCache = this.distanceCache.sqrMagnitude;
			if (this.magnitudeCache < this.damageDistanceCache)
			{
				// Damage per frame is damagePerSecond times frame time truncated to an integer:
				// 500 at 0.016 s gives 8.
				CombatController.combatcontroller.deductHealth((int)(this.damagePerSecond * Time.deltaTime), this.beam.transform.position, false);
				this.playerHitEffectTimeCache += Time.deltaTime;
				if (this.playerHitEffectTimeCache > this.playerHitEffectWaitTime)
				{
					this.playerHitEffectTimeCache = 0f;
					if (this.playerHitEffect != null)
					{
						this.playerHitEffect.Emit(SetStaticShipObject.shipTransformCache.position, Vector3.up, 1, true);
					}
				}
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Clearing beamFiring ends the ManageBeam loop at its next frame, and the cooldown length is
	/// the value in force at this moment.
	/// </summary>
	private void StopBeam()
	{
		base.StopCoroutine(this.ManageBeam());
		if (this.beamLoopAudio.isPlaying)
		{
			this.beamLoopAudio.Stop();
		}
		this.beam.GetComponent<MeshRenderer>().enabled = false;
		this.beamEffects.Stop();
		this.beamFiring = false;
		this.onCooldown = true;
		base.Invoke("ResetCooldown", this.beamCooldownCache);
	}

	private void ResetCooldown()
	{
		this.onCooldown = false;
	}

	public LayerMask groundLayerMask;

	public GameObject beam;

	public ParticleSystem beamEffects;

	public AudioSource beamStartAudio;

	public AudioSource beamLoopAudio;

	public string groundHitEffectTag;

	public float groundHitEffectWaitTime;

	private EffectsItem groundHitEffect;

	public string playerHitEffectTag;

	public float playerHitEffectWaitTime;

	private EffectsItem playerHitEffect;

	/// <summary>
	/// A ship within safeZoneSize of any of these blocks firing.
	/// </summary>
	public Transform[] safeZones;

	/// <summary>
	/// Outside overclock, the ship must move slower than this for the cannon to fire.
	/// </summary>
	public float fireSpeedGate = 2f;

	public float inaccuracyMod;

	[Header("Overclock settings")]
	public List<Transform> overclockZones;

	public float overclockZoneSize;

	public float overclockFireSpeedGate;

	public float overclockBeamMoveSpeed;

	public float overclockBeamFireTime;

	public float overclockBeamCooldown;

	public float damageDistance = 2f;

	public float damagePerSecond = 500f;

	public float beamMoveSpeed = 1f;

	public float beamFireTime = 3f;

	public float beamCooldown = 5f;

	[Header("Flags")]
	public string flagSetAfterFirstFire;

	public string flagSetAfterFireConditional;

	public string flatFireCondition;

	public string disableBeamOnFlag;

	private StoryFlag setAfterFirstFire;

	private StoryFlag setAfterFireConditional;

	private StoryFlag fireCondition;

	private StoryFlag flagDisableBeam;

	public string firstPillarDeadFlagTag;

	public string secondPillarDeadFlagTag;

	public string thirdPillarDeadFlagTag;

	public string disableGOOnFlagTag;

	private StoryFlag firstPillarDeadFlag;

	private StoryFlag secondPillarDeadFlag;

	private StoryFlag thirdPillarDeadFlag;

	private StoryFlag disableGOOnFlag;

	public float safeZoneSize = 20f;

	private int checkPlayerFrameCounter;

	/// <summary>
	/// Update does its checks once per this many frames.
	/// </summary>
	private int checkPlayerFrameLimit = 10;

	private int shardsChecked;

	private float safeZoneDistanceCache;

	private float overclockZoneSizeCache;

	private float magnitudeCache;

	private float damageDistanceCache;

	private float speedCache;

	private float groundHitEffectTimeCache;

	private float playerHitEffectTimeCache;

	/// <summary>
	/// These caches hold the settings in force, copied from either the normal or the overclock
	/// fields.
	/// </summary>
	private float fireSpeedGateCache;

	private float beamMoveSpeedCache;

	private float beamFireTimeCache;

	private float beamCooldownCache;

	private Vector3 distanceCache;

	private RaycastHit beamRayHit;

	private Ray beamRay;

	private bool beamFiring;

	private bool onCooldown;

	private bool firstFire;

	private bool overclocked;
}
