/*
 * Fires a forward beam whose look, sound, width, duration and hit effect depend on the ship's beam
 * level (1–3). Activate reloads those settings through CheckWeapon, plays the effect and starts
 * the countdown. While active, Update sphere-casts from the ship along its forward axis each
 * frame. Every enemy hit takes a one-time instant hit on first contact in an activation, then
 * per-second damage on later frames. Hit particles are throttled by hitEffectTime.
 */
using UnityEngine;
using System.Collections.Generic;
using EZCameraShake;

public class ForwardBeamWeapon : MonoBehaviour {

	[Header("Level One")]
	public ParticleSystem level1;
	public AudioSource level1Sound;
	public float level1BeamWidth;
	public float level1BeamTime;
	public string level1HitEffectString;
	private EffectsItem level1HitEffect = null;

	[Header("Level Two")]
	public ParticleSystem level2;
	public AudioSource level2Sound;
	public float level2BeamWidth;
	public float level2BeamTime;
	public string level2HitEffectString;
	private EffectsItem level2HitEffect = null;

	[Header("Level Tree")]
	public ParticleSystem level3;
	public AudioSource level3Sound;
	public float level3BeamWidth;
	public float level3BeamTime;
	public string level3HitEffectString;
	private EffectsItem level3HitEffect = null;

	private ParticleSystem curPart;
	private AudioSource curSound;

	private float curInstantDamage;
	private float curDamage;

	private float curBeamWidth;

	public float hitEffectTime = 0.1f;
	private float hitEffectTimer = 0;
    

    private bool active;
	private float activeTimer;

    /// <summary>
    /// Enemies already hit during the current activation; Activate replaces it so a new firing
    /// deals instant damage again.
    /// </summary>
    private List<BaseEnemy> firstHitList = new List<BaseEnemy>();


    // Use this for initialization
    void Start () {
		CheckWeapon ();   	
	}

	/// <summary>
	/// A level outside 1–3 changes only the two damage values and keeps the previous visuals, width
	/// and duration. Each level's hit effect is looked up once and then cached.
	/// </summary>
	void CheckWeapon() {

		curInstantDamage = ShipController.control.ForwardBeamInstantDamage ();
		curDamage = ShipController.control.ForwardBeamDOT ();

        

        switch (ShipController.control.ForwardBeamLevel) {
		case 1:
			curPart = level1;
			curSound = level1Sound;
			curBeamWidth = level1BeamWidth;
			// Update counts activeTimer down to end the beam, so loading it here sets how long the
			// beam lasts.
			activeTimer = level1BeamTime;
			if(level1HitEffect == null)
			{
				level1HitEffect = EffectsController.effectscontroller.GetParticleByID(level1HitEffectString);
			}
			break;
		case 2:
			curPart = level2;
			curSound = level2Sound;
			curBeamWidth = level2BeamWidth;
			activeTimer = level2BeamTime;
			if(level2HitEffect == null)
			{
				level2HitEffect = EffectsController.effectscontroller.GetParticleByID(level2HitEffectString);
			}
			break;
		case 3:
			curPart = level3;
			curSound = level3Sound;
			curBeamWidth = level3BeamWidth;
			activeTimer = level3BeamTime;
			if(level3HitEffect == null)
			{
				level3HitEffect = EffectsController.effectscontroller.GetParticleByID(level3HitEffectString);
			}
			break;
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (active == false)
			return;

		activeTimer -= Time.deltaTime;

		hitEffectTimer += Time.deltaTime;

		Ray r = new Ray (SetStaticShipObject.shipTransformCache.position, SetStaticShipObject.shipTransformCache.forward);
		// Radius curBeamWidth, length 100, on every layer; only colliders tagged "Enemy" are acted
		// on below.
		RaycastHit[] hits = Physics.SphereCastAll (r, curBeamWidth, 100);

		float damage = curDamage * Time.deltaTime;

		for (int i = 0; i < hits.Length; i++) {
			RaycastHit rch = hits [i];
			Collider col = rch.collider;

			if (col.CompareTag ("Enemy")) {
				BaseEnemy be = col.GetComponent<BaseEnemy> ();
                // E.g. instant damage 50 and DOT 20 at 60 fps: the first frame deals 50, then each
                // later frame about 20 / 60 ≈ 0.33.
                if (firstHitList.Contains(be))
                {
                    be.DoDamage(null, damage, DamageType.Heavy);
                }
                else
                {
                    be.DoDamage(null, curInstantDamage, DamageType.Heavy);
                    firstHitList.Add(be);
                }

				// The timer is reset only after the loop, so every enemy hit on an emitting frame
				// gets a particle; with hitEffectTime 0.1 that is about ten emitting frames per
				// second.
				if(hitEffectTimer > hitEffectTime)
				{
					// The level is read again here; a level whose effect was never loaded stays
					// null and is skipped by the checks.
					switch(ShipController.control.ForwardBeamLevel)
					{
					case 1:
						if(level1HitEffect != null)
						{
							level1HitEffect.Emit(rch.point, SetStaticShipObject.shipTransformCache.forward, 1, true);
						}
						break;
					case 2:
						if(level2HitEffect != null)
						{
							level2HitEffect.Emit(rch.point, SetStaticShipObject.shipTransformCache.forward, 1, true);
						}
						break;
					case 3:
						if(level3HitEffect != null)
						{
							level3HitEffect.Emit(rch.point, SetStaticShipObject.shipTransformCache.forward, 1, true);
						}
						break;
					}
				}
			}
		}

		if(hitEffectTimer > hitEffectTime)
		{
			hitEffectTimer = 0;
		}

		// The beam ends on the first frame the countdown goes below zero, after that frame's
		// damage is dealt.
		if (activeTimer < 0) {
			active = false;
		}
	}

	/// <summary>
	/// CheckWeapon must run before curPart is played, because it selects which particle system is
	/// current.
	/// </summary>
	public void Activate() {
		CheckWeapon ();
		CameraShaker.Instance.Shake (CameraShakePresets.ExplosionTiny);
		curPart.Play ();
		if (curSound != null) {
			curSound.Play();
		}
		
		active = true;
        firstHitList = new List<BaseEnemy>();
	}
}
