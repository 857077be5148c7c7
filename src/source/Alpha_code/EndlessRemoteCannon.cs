using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndlessRemoteCannon : MonoBehaviour
{
	// Player speed below which firing is allowed
	public float fireSpeedGate = 2f;
	// Distance from player to deal damage at
	public float damageDistance = 2f;
	// Damage per second
	public float damagePerSecond = 500f;
	// Beam move to speed at
	public float beamMoveSpeed = 1f;
	// Beam fire how long
	public float beamFireTime = 3f;
	// Beam cooldown timer
	public float beamCooldown = 5f;
	// Safe zone radius size
	public float safeZoneSize = 20f;
	// List of zones that are considered safe
	public List<Transform> safeZones = new List<Transform>();

	public ItemHealthManager controllerBuilding;

	// Beam gameObject
	public GameObject beam;
	// Beam charge effects particles
	public ParticleSystem beamEffects;
	// Beam charge Sound
	public AudioSource beamStartAudio;
	// Loop sound
	public AudioSource beamLoopAudio;

	private int checkPlayerFrameCounter;
	private int checkPlayerFrameLimit = 10;
	private int shardsChecked;
	private float safeZoneDistanceCache;
	private float overclockZoneSizeCache;
	private float magnitudeCache;
	private float damageDistanceCache;
	private float speedCache;
	private float groundHitEffectTimeCache;
	private float playerHitEffectTimeCache;
	private float fireSpeedGateCache;
	private float beamMoveSpeedCache;
	private float beamFireTimeCache;
	private float beamCooldownCache;

	private Vector3 distanceCache;

	private RaycastHit beamRayHit;
	private Ray beamRay;

	// Booleans
	private bool beamFiring;
	private bool onCooldown;
	private bool firstFire;
	private bool overclocked;

	public string playerHitEffectTag;
	public float playerHitEffectWaitTime;
	private EffectsItem playerHitEffect;

	[Header("Overclock settings")]
	public List<Transform> overclockZones;
	public float overclockZoneSize;
	public float overclockFireSpeedGate;
	public float overclockBeamMoveSpeed;
	public float overclockBeamFireTime;
	public float overclockBeamCooldown;

    // Use this for initialization
    void Start()
    {
		Debug.Log("Spawning cannon");

		// Try and get particle effect for player hit
		if (playerHitEffectTag != null && EffectsController.effectscontroller.GetParticleByID(playerHitEffectTag) != null)
		{
			playerHitEffect = EffectsController.effectscontroller.GetParticleByID(playerHitEffectTag);
		}

		// Set up first safe zone just to make comparisons easier later
		safeZones.Add(new GameObject().transform);
		safeZones[0].SetPosition(0, 0, 0);

		safeZoneDistanceCache = Mathf.Pow(safeZoneSize, 2);
		overclockZoneSizeCache = Mathf.Pow(overclockZoneSize, 2);
		damageDistanceCache = Mathf.Pow(damageDistance, 2);
		fireSpeedGateCache = fireSpeedGate;
		beamMoveSpeedCache = beamMoveSpeed;
		beamFireTimeCache = beamFireTime;
		beamCooldownCache = beamCooldown;

		// Make sure beam off
		StopBeam();
	}
	
	private bool CanFire()
	{
		// Can't fire on cooldown
		if (onCooldown)
		{
			return false;
		}

		// Check if controlling building destroyed
		if (controllerBuilding.dead)
		{
			return false;
		}

		// If story doesn't allow enemy to fire or combat controller doesn't allow then don't process
		if (StoryController.controller.BusyWithStory() || CombatController.combatcontroller.CanEnemyFire() == false)
		{
			return false;
		}

		if (CombatController.combatcontroller.IsPlayerDead())
		{
			return false;
		}

		if (!beamFiring)
		{
			// Check safe shard zones, player can't be within one or it doesn't fire
			if (SetStaticShipObject.rigidbody.velocity.magnitude < fireSpeedGateCache)
			{
				for (int i = 0; i < safeZones.Count; i++)
				{
					if (SetStaticShipObject.shipTransformCache != null)
					{
						distanceCache = SetStaticShipObject.shipTransformCache.position - safeZones[i].position;
					}

					magnitudeCache = distanceCache.sqrMagnitude;
					if (magnitudeCache < safeZoneDistanceCache)
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Some Counters
		checkPlayerFrameCounter++;
		if (checkPlayerFrameCounter < checkPlayerFrameLimit)
		{
			return;
		}

		checkPlayerFrameCounter = 0;

		// Check if player inside overclocked zone
		if (CheckOverclockAreas())
		{
			SetOverclock();
		}
		else
		{
			UnsetOverclock();
		}

		if (CanFire() == true)
		{
			FireBeam();
		}
	}

	private bool CheckOverclockAreas()
	{
		for (int i = 0; i < overclockZones.Count; i++)
		{
			if (SetStaticShipObject.shipTransformCache != null)
			{
				distanceCache = SetStaticShipObject.shipTransformCache.position - overclockZones[i].position;
			}

			magnitudeCache = distanceCache.sqrMagnitude;
			if (magnitudeCache < overclockZoneSizeCache)
			{
				return true;
			}
		}
		return false;
	}

	private void SetOverclock()
	{
		fireSpeedGateCache = overclockFireSpeedGate;
		beamMoveSpeedCache = overclockBeamMoveSpeed;
		beamFireTimeCache = overclockBeamFireTime;
		beamCooldownCache = overclockBeamCooldown;
		overclocked = true;
	}

	private void UnsetOverclock()
	{
		fireSpeedGateCache = fireSpeedGate;
		beamMoveSpeedCache = beamMoveSpeed;
		beamFireTimeCache = beamFireTime;
		beamCooldownCache = beamCooldown;
		overclocked = false;
	}

	private void FireBeam()
	{
		// Fire Beam
		beamFiring = true;

		// Play beam start sound
		if (!beamStartAudio.isPlaying)
		{
			beamStartAudio.Play();
		}

		// Play loop sound too
		if (!beamLoopAudio.isPlaying)
		{
			beamLoopAudio.Play();
		}

		beam.transform.SetPositionX(SetStaticShipObject.shipTransformCache.position.x);
		beam.transform.SetPositionZ(SetStaticShipObject.shipTransformCache.position.z);
		beam.GetComponent<MeshRenderer>().enabled = true;

		// Perpetual particles
		beamEffects.Play();

		StartCoroutine(ManageBeam());

		// Kill beam after some time has passed
		Invoke("StopBeam", beamFireTimeCache);
	}

	IEnumerator ManageBeam()
	{
		while (beamFiring)
		{
			// Move beam towards player
			speedCache = beamMoveSpeedCache * Time.deltaTime;
			beam.transform.position = Vector3.MoveTowards(beam.transform.position, SetStaticShipObject.shipTransformCache.position, speedCache);

			if (SetStaticShipObject.shipTransformCache != null)
			{
				distanceCache = SetStaticShipObject.shipTransformCache.position - beam.transform.position;
			}

			magnitudeCache = distanceCache.sqrMagnitude;
			
			// Deal damage if near player
			if (magnitudeCache < damageDistanceCache)
			{
				CombatController.combatcontroller.deductHealth((int)(damagePerSecond * Time.deltaTime), beam.transform.position, false);

				playerHitEffectTimeCache += Time.deltaTime;
				if (playerHitEffectTimeCache > playerHitEffectWaitTime)
				{
					playerHitEffectTimeCache = 0f;
					if (playerHitEffect != null)
					{
						playerHitEffect.Emit(SetStaticShipObject.shipTransformCache.position, Vector3.up, 1);
					}
				}
			}

			yield return null;
		}
	}

	// Disable beam
	private void StopBeam()
	{
		StopCoroutine(ManageBeam());

		// Stop loop sound
		if (beamLoopAudio.isPlaying)
		{
			beamLoopAudio.Stop();
		}

		// Disable beam
		beam.GetComponent<MeshRenderer>().enabled = false;

		// Stop particles
		beamEffects.Stop();

		beamFiring = false;

		onCooldown = true;

		Invoke("ResetCooldown", beamCooldownCache); // Cooldown timer
	}

	private void ResetCooldown()
	{
		onCooldown = false;
	}

	private void OnDisable()
	{
		// No funny business
		StopBeam();
		CancelInvoke();
		StopAllCoroutines();
	}
}
