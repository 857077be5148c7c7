/*
 * Animates one strike missile as a chain of Invoke timers and deals area damage at the end. Fire
 * sends missileUp upward from the launcher over missileUpTimer. MissileUpTimer then moves the dot
 * to the target over dotTimer. DotTimer next drops missileDown from target + missileDownStart onto
 * the target over missileDownTimer. MissileDownTimer finally damages enemies in splash range and
 * destroys this object. Each frame, Update emits trail particles behind whichever missile is
 * active.
 */
using UnityEngine;

public class MothershipStrikeLauncherHandler : MonoBehaviour {

	private Transform transformcache;
	private Vector3 target;

	public GameObject missileUp;
	public Transform missileUpEffectPosition;
	public GameObject dot;
	public GameObject missileDown;
	public Transform missileDownEffectPosition;
	public GameObject strikeTarget;

	private bool launched;

	public float missileUpTimer;
	public Vector3 missileUpTarget;
	public Vector3 missileDownStart;
	public float dotTimer;
	public float missileDownTimer;
	public float missileSplashRange;
	public float damage;
	public LayerMask enemyMask;

	public string rocketTrailEffectString;
	public string explosionEffectString;
	private EffectsItem explosionEffect;
	private EffectsItem rocketTrailEffect;

	// Use this for initialization
	void Start () {
		transformcache = transform;
		explosionEffect = EffectsController.effectscontroller.GetParticleByID (explosionEffectString);
		rocketTrailEffect = EffectsController.effectscontroller.GetParticleByID (rocketTrailEffectString);

		// Computed in Start, which runs after Fire when Fire is called right after Instantiate; it
		// is set well before MissileDownTimer reads it.
		damage = ShipController.control.MothershipStrikeDamage () * LootboxController.instance.GetBonusValue (LootboxBonusType.MothershipStrikeMissileDamage);
	}
	
	// Update is called once per frame
	void Update () {
		if (missileDown.activeInHierarchy == true) {
			rocketTrailEffect.Emit(missileDownEffectPosition.position, missileDownEffectPosition.forward, 1, true);
		}

		if (missileUp.activeInHierarchy == true) {
			rocketTrailEffect.Emit(missileUpEffectPosition.position, missileUpEffectPosition.forward, 1, true);
		}
	}

	public void Fire(Vector3 pos) {
		// Fire can run before Start on a freshly instantiated launcher, so the transform is cached
		// here as well.
		if (transformcache == null) {
			transformcache = transform;
		}
		launched = true;

		target = pos;

		missileUp.transform.position = transformcache.position;
		missileUp.SetActive(true);
		// missileUpTarget is an offset added to the launcher's position, not a world point.
		iTween.MoveTo (missileUp, iTween.Hash ("position", transformcache.position + missileUpTarget, "time", missileUpTimer, "easetype", "easeInQuad"));

		Invoke ("MissileUpTimer", missileUpTimer);

		dot.SetActive (false);
		dot.transform.position = transformcache.position;

		missileDown.SetActive (false);
		// Placed at its start point while hidden, so it appears there when DotTimer activates it.
		missileDown.transform.position = target + missileDownStart;

		strikeTarget.SetActive (true);
		strikeTarget.transform.position = target;
	}

	void MissileUpTimer() {
		missileUp.SetActive (false);
		iTween.MoveTo (dot, iTween.Hash ("position", target, "time", dotTimer, "easetype", "easeInOutQuad"));
		dot.SetActive (true);
		Invoke ("DotTimer", dotTimer);
	}

	void DotTimer() {
		dot.SetActive (false);
		missileDown.SetActive (true);

		iTween.MoveTo (missileDown, iTween.Hash ("position", target, "time", missileDownTimer, "easetype", "linear"));
		Invoke ("MissileDownTimer", missileDownTimer);
	}

	void MissileDownTimer() {
		missileDown.SetActive (false);
		strikeTarget.SetActive (false);

		// Every enemy collider in the sphere takes full damage with no falloff; one with several
		// colliders in range is damaged once per collider.
		Collider[] cols = Physics.OverlapSphere (target, missileSplashRange, enemyMask);

		explosionEffect.Emit (target, Vector3.forward, 1, true);

		BaseEnemy be;

		foreach (Collider col in cols) {
			be = col.GetComponent<BaseEnemy>();
			if (be != null) {
				be.DoDamage(null, damage, DamageType.Heavy);
			}
		}


		// Each launcher object fires a single strike and then removes itself.
		Destroy (this.gameObject);
	}
}
