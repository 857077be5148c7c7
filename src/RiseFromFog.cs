/*
 * Raises an object out of fog when the player ship comes near. Every 11th frame it compares the
 * squared distance with activationDistance. When the ship is in range and no story is busy, it
 * enables the start objects, sets an optional story flag and starts the Rise coroutine. Rise sets
 * the height from yHeightCurve, turns the object toward the ship and enables the halfway objects
 * after half of riseTime. When it finishes, it enables the final objects and disables this
 * component.
 */
using UnityEngine;
using System.Collections;

public class RiseFromFog : MonoBehaviour {

	public AudioSource riseAudio;

	public AnimationCurve yHeightCurve;
	public float riseTime = 5f;
	public float activationDistance = 75f;
	public float angleChangeSpeed = 0.5f;

	public float maxXAngle = 45f;

	public MeshRenderer[] manageMaterialColours;
	public string materialDamageVariable = "_OverlayStrength";

	public GameObject[] activateOnFinish;
	public GameObject[] activateHalfway;
	public GameObject[] activateOnStart;

	[Header("Flags")]
	public string flagSetOnTrigger;
	private StoryFlag setOnTrigger;

	private int frameCheckCount;
	private int frameCheckCountLimit = 10;

	private float activationDistanceCache;
	private float magnitudeCache;

	private float runTime;

	private float yPositionCache;

	private Vector3 distanceCache;

	private Vector3 directionCache;

	private float stepCache;
	private Vector3 newDirectionCache;
	private bool rising;

	private bool halfwayActivated = false;

	// Use this for initialization
	void Start () {
		// Squared for comparison with sqrMagnitude; 75 becomes 5625.
		activationDistanceCache = Mathf.Pow (activationDistance, 2f);

		for (int i = 0; i < manageMaterialColours.Length; i++) {
			// Renderer.material gives each renderer its own material instance, so only these
			// objects get the zeroed overlay.
			manageMaterialColours [i].material.SetFloat (materialDamageVariable, 0f);
		}

		if (flagSetOnTrigger != null) {
			setOnTrigger = StoryController.controller.findFlagByTag(flagSetOnTrigger);
		}
	}

	// Update is called once per frame
	void Update () {
		frameCheckCount++;

		// The counter must exceed 10, so the check runs once every 11 frames.
		if (frameCheckCount > frameCheckCountLimit) {
			frameCheckCount = 0;

			if (CheckForRise ()) {
				rising = true;

				for (int i = 0; i < activateOnStart.Length; i++) {
					activateOnStart [i].SetActive(true);
				}

				StartCoroutine (Rise ());

				if (setOnTrigger != null && !setOnTrigger.set) {
					setOnTrigger.set = true;
				}
			}
		}
	}

	private bool CheckForRise () {
		// Keeps a second Rise coroutine from starting.
		if (rising) {
			return false;
		}

		if (StoryController.controller.BusyWithStory ()) {
			return false;
		}

		if (SetStaticShipObject.shipTransformCache != null) {
			// With no ship cached, the last distance is reused.
			distanceCache = SetStaticShipObject.shipTransformCache.position - transform.position;
		}
	
		magnitudeCache = distanceCache.sqrMagnitude;

		if (magnitudeCache < activationDistanceCache) {
			return true;
		}
	
		return false;
	}

	private IEnumerator Rise () {
		while (rising) {
			runTime += Time.deltaTime;

			// FinishRise clears rising, but the rest of this pass still runs; the loop ends at its
			// next check.
			if (runTime > riseTime) {
				FinishRise();
			} 

			// Called every frame after the halfway point; halfwayActivated makes it act only once.
			if (runTime > riseTime / 2f) {
				ActivateHalfwayItems ();
			}
			
			// The curve is sampled over normalized time 0 to 1, and its value becomes the world Y
			// position.
			yPositionCache = yHeightCurve.Evaluate (runTime / riseTime);

			transform.SetPositionY(yPositionCache);

			directionCache = SetStaticShipObject.shipTransformCache.position - transform.position;

			stepCache = angleChangeSpeed * Time.deltaTime;

			// The step is in radians, so a speed of 0.5 turns the object about 28.6 degrees per
			// second toward the ship.
			newDirectionCache = Vector3.RotateTowards (transform.forward, directionCache, stepCache, 0.0F);

			transform.rotation = Quaternion.LookRotation (newDirectionCache);

			yield return null;
		}
	}
	
	private void ActivateHalfwayItems () {
		if (halfwayActivated) {
			return;
		}

		halfwayActivated = true;

		for (int i = 0; i < activateHalfway.Length; i++) {
			activateHalfway [i].SetActive(true);
		}
	}

	private void FinishRise () {
		rising = false;
		
		for (int i = 0; i < activateOnFinish.Length; i++) {
			activateOnFinish [i].SetActive(true);
		}
		
		// Stops the distance checks in Update; the coroutine ends by itself because rising is now
		// false.
		enabled = false;
	}
}
