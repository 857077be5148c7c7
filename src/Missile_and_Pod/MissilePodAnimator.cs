/*
 * Plays a scripted pod launch at a target. Setting run calls StartAnimation, which shows the
 * catcher, fires its landing trigger and schedules two phases with Invoke. In the first phase a
 * steady force pushes the pod along the start-to-target direction, the pod tilts from pointing
 * down toward the target, and random backward impulses are added at intervals. In the boost phase
 * the catcher jets are swapped, a stronger force is applied and the pod scales toward endScale.
 * The pod explodes within 20 units of the target.
 */
using UnityEngine;

public class MissilePodAnimator : MonoBehaviour {

	public bool run = false;
	protected bool running = false;

	protected bool firstJetsActive = false;
	protected bool boostJetsActive = false;

	public Transform target;
	public GameObject targetCrater;

	public string finalExplosionTag;
	protected EffectsItem finalExplosion;

	public float endScale;

	public float approxBoostRunTime;

	public ItemHealthManager connectedIHM;
	public Rigidbody connectedRB;

	public GameObject catcher;
	public Animator catcherAnimator;
	public string catcherLandingAnimationTrigger;
	public GameObject[] catcherFirstJets;
	public GameObject[] catcherBoostJets;

	public GameObject podJetsNormal;
	public GameObject podJetsConstant;

	public float firstJetsTimeWait;
	public float boostJetsTimeWait;
	public float startJetPower;
	public float boostJetPower;
	public float podJetPulseWait;
	public float podJetPowerRangeLow;
	public float podJetPowerRangeHigh;
	protected float podJetPulseTimer = 0f;

	public VibrateObjectLocal vibrator;

	protected Vector3 forceDirection;
	protected Vector3 originalRotation;
	protected Vector3 originalScale;
	protected float runTime = 0f;

	// Use this for initialization
	void Start () {
		// Captured once and not normalized, so the applied force grows with the starting distance.
		forceDirection = target.position - transform.position;

		originalRotation = transform.forward;

		originalScale = transform.localScale;

		if (finalExplosionTag != string.Empty) {
			finalExplosion = EffectsController.effectscontroller.GetParticleByID(finalExplosionTag);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (run) {
			StartAnimation ();
			// run works as a one-shot request and is cleared after use.
			run = false;
		}

		if (running) {
			if (firstJetsActive) {
				runTime += Time.deltaTime;
				podJetPulseTimer += Time.deltaTime;

				// Between StartAnimation and StartFirstJets, running is true but neither phase
				// flag is set, so nothing moves.
				connectedRB.AddForce (forceDirection * startJetPower * Time.deltaTime);

				// The tilt fraction reaches 1 when the boost phase starts. For example, with waits
				// of 2 and 5 the tilt takes 3 s, and Slerp clamps the fraction at 1.
				transform.rotation = Quaternion.FromToRotation (-Vector3.up, Vector3.Slerp (-Vector3.up, (target.position - transform.position).normalized, runTime / (boostJetsTimeWait - firstJetsTimeWait)));

				// With a wait of 0.5, an impulse opposite forceDirection and of random strength is
				// applied about every 0.5 s.
				if (podJetPulseWait < podJetPulseTimer) {
					podJetPulseTimer = 0f;
					connectedRB.AddForce(forceDirection * Random.Range(podJetPowerRangeLow, podJetPowerRangeHigh) * -1f, ForceMode.Impulse);
				}
			} else if (boostJetsActive) {
				runTime += Time.deltaTime;

				connectedRB.AddForce (forceDirection * boostJetPower * Time.deltaTime);

				// runTime is reset when boosting starts, so the scale goes from originalScale to
				// originalScale*endScale over approxBoostRunTime and then holds.
				transform.localScale = Vector3.Slerp(originalScale, originalScale * endScale, runTime / approxBoostRunTime);

				if (Vector3.Distance(transform.position, target.position) < 20f) {
					Explode();
				}
			}
		}
	}

	private void Explode() {
		// Clearing running stops both phases, so Explode runs only once.
		running = false;
		finalExplosion.Emit (target.position, target.up, 1, true);
		targetCrater.SetActive (true);

		// Deals damage equal to the current health.
		connectedIHM.takeDamage (connectedIHM.health);
	}

	public void StartAnimation () {
		catcher.SetActive (true);
		catcherAnimator.SetTrigger (catcherLandingAnimationTrigger);
		running = true;
		// Both delays count from this call, so the boost starts boostJetsTimeWait seconds after it
		// and does not wait for the first jets.
		Invoke ("StartFirstJets", firstJetsTimeWait);
		Invoke ("StartBoostJets", boostJetsTimeWait);
	}

	private void StartFirstJets () {
		podJetsNormal.SetActive (false);
		podJetsConstant.SetActive (true);

		firstJetsActive = true;

		vibrator.enabled = true;
	}

	private void StartBoostJets () {
		for (int i = 0; i < catcherFirstJets.Length; i++) {
			catcherFirstJets [i].SetActive (false);
		}

		for (int i = 0; i < catcherBoostJets.Length; i++) {
			catcherBoostJets [i].SetActive (true);
		}

		firstJetsActive = false;
		boostJetsActive = true;

		// Resets runTime so the scaling starts from zero.
		runTime = 0f;
	}

}
