/*
 * Creates a stationary damaging storm at the ship's position. Activate cancels pending invokes,
 * configures the storm through SetupStormShit, plays it, and schedules DisableStorm after the
 * storm duration. While active, each frame's Update applies per-second energy damage to enemies in
 * a sphere. Hit particles are throttled by hitEffectTimeWait. The storm is parented to a detached
 * GameObject left where the ship was, so it does not follow the ship.
 */
using UnityEngine;

public class IONStormWeapon : MonoBehaviour {

	public AudioSource stormAudio;

    public LayerMask enemyLayer;

	[Header("level 1")]
	public ParticleSystem level1Storm;
	public string level1HitEffect = null;

	[Header("level 2")]
	public ParticleSystem level2Storm;
	public string level2HitEffect = null;

	[Header("level 3")]
	public ParticleSystem level3Storm;
	public string level3HitEffect = null;

	private string hitEffectTag = null;
	private EffectsItem hitEffect = null;

	private GameObject stormLocation = null;
	public float hitEffectTimeWait = 0.2f;
	/// <summary>
	/// Starting above the usual wait lets the first frame of a storm emit hit particles at once.
	/// </summary>
	private float hitEffectTimer = 1;
	private ParticleSystem storm;
	private float stormDuration;
	private float stormWidth;
	private float stormDamage;

	private bool active;

	private Collider[] stormHits;
	private BaseEnemy enemy;

    

    // Update is called once per frame
    void Update () {
		if (active == false)
			return;

		hitEffectTimer += Time.deltaTime;
		// The radius is twice stormWidth, the same factor used for the visual scale in
		// SetupStormShit; e.g. width 3 gives radius 6 and scale 6.
		stormHits = Physics.OverlapSphere (stormLocation.transform.position, stormWidth * 2, enemyLayer);

		for (int i = 0; i < stormHits.Length; i++) {
			enemy = stormHits[i].GetComponent<BaseEnemy>();
			if (enemy != null) {
				enemy.DoDamage(null, stormDamage * Time.deltaTime, DamageType.Energy);
				
				if(hitEffectTimer > hitEffectTimeWait)
				{
					hitEffect.Emit(enemy.transformCache.position, Vector3.up, 1, true);
				}
			}
		}

		if(hitEffectTimer > hitEffectTimeWait)
		{
			hitEffectTimer = 0;
		}
	}


	void SetupStormShit() {
		// At level 0 nothing is reconfigured, so the previous storm's settings and location
		// remain.
		if (ShipController.control.IONStormLevel == 0) {
			return;
		}
        
		stormWidth = ShipController.control.IONStormWidth ();
		stormDuration = ShipController.control.IONStormDuration ();
		stormDamage = ShipController.control.IONStormDamage ();

		// The anchor is created once and reused; with no parent it keeps a fixed world position.
		if (stormLocation == null) {
			stormLocation = new GameObject();
			stormLocation.transform.parent = null;
		}

		stormLocation.transform.position = SetStaticShipObject.shipTransformCache.position;

		switch (ShipController.control.IONStormLevel) {
		case 1:
		// Any level other than 2 or 3 uses the level 1 visuals and effect.
		default:
			storm = level1Storm;
			// The effect is fetched again only when the selected tag differs from the cached one.
			if(hitEffectTag != level1HitEffect)
			{
				hitEffectTag = level1HitEffect;
				hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
			}
			break;
		case 2:
			storm = level2Storm;
			if(hitEffectTag != level2HitEffect)
			{
				hitEffectTag = level2HitEffect;
				hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
			}
			break;
		case 3:
			storm = level3Storm;
			if(hitEffectTag != level3HitEffect)
			{
				hitEffectTag = level3HitEffect;
				hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
			}
			break;
		}
		storm.gameObject.SetActive (true);
		storm.transform.localScale = Vector3.one * stormWidth * 2;
		storm.gameObject.transform.parent = stormLocation.transform;
	}

	void DisableStorm() {
		active = false;
		storm.Stop ();	
		stormAudio.Stop();
	}

	public void Activate() {
		// Clears a DisableStorm still pending from an earlier activation, so it cannot end this
		// storm early.
		CancelInvoke ();
		SetupStormShit ();

		active = true;
		storm.Play ();
		stormAudio.Play ();
		Invoke ("DisableStorm", stormDuration);
	}
}
