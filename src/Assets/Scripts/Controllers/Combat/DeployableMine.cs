using UnityEngine;

public class DeployableMine : MonoBehaviour {

	public string deathEffectString;
	public float damage;
	public bool useQuantumBonus;
	public float effectRange;
	public float pullForce;
	public float pullRadius;
	public LayerMask hitEffect;
	private EffectsItem deathEffect = null;
	public MeshRenderer meshThingo;
	public ParticleSystem throbber;

	[Header("Mine Explosion Sound")]
	public float soundDelay;	//delay before the explosion is applied after the sound starts.

	public AudioSource audioSource;                             //Drag a reference to the audio source which will play the clips.
	public AudioClip[] audioClips;					//Array to hold our different explosion clips.
	[Range (0,1)] public float volumeRangeMin;		//Used in setting the random volume
	[Range (0,1)] public float volumeRangeMax;		//Used in setting the random volume
	[Range (0,1)] public float pitchRangeMin;		//used in setting the random pitch
	[Range (0,1)] public float pitchRangeMax;		//used in setting the random pitch

	private bool used;
	private float bonusDamage = 0f;

	// Use this for initialization
	void Start () {
		deathEffect = EffectsController.effectscontroller.GetParticleByID (deathEffectString);
	}

	void OnTriggerEnter(Collider col) {

		if (used == false) {
			used = true;
			if (audioSource != null) {
				audioSource.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
				audioSource.volume = Random.Range(volumeRangeMin, volumeRangeMax);
				audioSource.clip = audioClips [Random.Range(0, audioClips.Length)];      //Choose a random clip from our array and play it.
				audioSource.Play();
			}

			if (pullForce != 0)
				PullOffEnemies ();

			Invoke ("doExplosion", soundDelay);
		}
		
	}

	void PullOffEnemies(){

		Collider[] cols = Physics.OverlapSphere (this.transform.position, pullRadius);

		foreach (Collider col in cols) {
			if (col.tag == "Enemy") {
				if (col.GetComponent<Rigidbody> () != null) {

					col.GetComponent<Rigidbody> ().AddExplosionForce (pullForce * -1, this.transform.position, 500.0f);
				
				}
			}
		}


	}

	void doExplosion() {
		if (useQuantumBonus) {
			bonusDamage = LootboxController.instance.GetBonusValue (LootboxBonusType.QuantumMinesDamage);
		} else {
			bonusDamage = LootboxController.instance.GetBonusValue (LootboxBonusType.DeployableMinesDamage);
		}

		BaseEnemy t;

		Collider[] enemies = Physics.OverlapSphere(transform.position, effectRange, hitEffect);
		foreach (Collider e in enemies) {
			t = e.gameObject.GetComponent<BaseEnemy>();
			if (t != null) {
				t.DoDamage(null, damage * bonusDamage, DamageType.Normal);
			}
		}
		deathEffect.Emit(transform.position, transform.forward, 20, true);
		meshThingo.enabled = false;
		throbber.Clear();
		throbber.Stop();

		Invoke("destroyObject", 1.0f);
	}

	void destroyObject() {
		Destroy(gameObject);
	}
}
