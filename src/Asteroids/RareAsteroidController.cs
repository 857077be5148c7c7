/*
 * Reveals the scene's rare asteroids in batches and sets story flags as the player meets and
 * destroys asteroids. CollectRoiders runs 0.1 s after Start. It sorts the Asteroid objects it
 * finds into rare and normal lists, hides the rare ones and shows only the first. Every 21st frame
 * Update does four things: it disables this object once no rare asteroids are left, sets the
 * first-seen flag when the ship nears the first rare's position, and sets a flag when any normal
 * asteroid is dead. When every shown rare is dead, it sets the first-destroyed flag and reveals
 * another random batch.
 */
using UnityEngine;
using System.Collections.Generic;

public class RareAsteroidController : MonoBehaviour {

	public string flagSetOnFirstSeen;
	private StoryFlag setOnFirstSeen;
	
	public string flagSetOnFirstNormalDestroyed;
	private StoryFlag setOnFirstNormalDestroyed;

	public string flagSetOnFirstDestroyed;
	private StoryFlag setOnFirstDestroyed;

	public List<Asteroid> roids = new List<Asteroid>();
	public List<Asteroid> activeRoids = new List<Asteroid>();
	public List<Asteroid> tempRoids = new List<Asteroid>();
	
	public List<Asteroid> normalRoids = new List<Asteroid>();

	public int maxRoidRevealCount = 6;

	public float activationDistance = 20f;

	private int frameCount;

	private int frameCounter = 20;

	private int totalRares;

	private bool started;

	// Use this for initialization
	void Start () {
		// Squared so it can be compared with sqrMagnitude without a square root; 20 becomes 400.
		activationDistanceCache = Mathf.Pow (activationDistance, 2f);

		if (flagSetOnFirstSeen != null) {
			setOnFirstSeen = StoryController.controller.findFlagByTag(flagSetOnFirstSeen);
		}

		if (flagSetOnFirstNormalDestroyed != null) {
			setOnFirstNormalDestroyed = StoryController.controller.findFlagByTag(flagSetOnFirstNormalDestroyed);
		}

		if (flagSetOnFirstDestroyed != null) {
			setOnFirstDestroyed = StoryController.controller.findFlagByTag(flagSetOnFirstDestroyed);
		}
		
		// Until CollectRoiders sets started, every check that Update runs does nothing.
		Invoke ("CollectRoiders", 0.1f);
	}
	
	private void CollectRoiders () {
		// FindObjectsOfType returns only active objects, so asteroids that are already inactive
		// are never collected.
		Asteroid[] roidArray = (Asteroid[]) GameObject.FindObjectsOfType (typeof(Asteroid));
		
		for (int i = 0; i < roidArray.Length; i++) {
			if (roidArray [i].isRare) {
				roids.Add (roidArray [i]);
				HideRoid (roidArray [i]);
			} else {
				normalRoids.Add(roidArray [i]);
			}
		}

		// With no rares, started still becomes true and CheckForDone disables this object on the
		// first check.
		if (roids.Count > 0) {
			ActivateRoid (roids [0]);
			// The first-seen check always measures from this first rare's position, even after it
			// is destroyed.
			SetDistanceChecker(roids[0].gameObject.transform.position);

			activeRoids.Add (roids [0]);
			roids.Remove (roids [0]);
		}

		started = true;
		totalRares = activeRoids.Count;
	}
	
	private void HideRoid (Asteroid roid) {
		roid.gameObject.SetActive (false);
		roid.icon.SetActive (false);
	}
	
	private void ActivateRoid (Asteroid roid) {
		roid.gameObject.SetActive (true);
		roid.icon.SetActive (true);
	}
	
	/// <summary>
	/// Dead rares are gathered first and removed afterwards, so the list is not changed while it is
	/// being walked. Once the list is empty this returns true on every check, so SetRoidsActive
	/// runs again each time.
	/// </summary>
	private bool CheckRoidsForDeath () {
		if (!started) {
			return false;
		}
		
		tempRoids.Clear ();

		for (int i = 0; i < activeRoids.Count; i++) {
			if (activeRoids [i].isdead) {
				tempRoids.Add (activeRoids [i]);
			}
		}
		
		for (int i = 0; i < tempRoids.Count; i++) {
			activeRoids.Remove(tempRoids[i]);
		}
		
		if (activeRoids.Count == 0) {
			return true;
		}
		
		return false;
	}
	
	private void SetRoidsActive () {
		// The integer Random.Range excludes its upper bound, so with 6 the batch holds 1 to 6
		// asteroids.
		int randomCount = Random.Range (1, maxRoidRevealCount + 1);

		while (randomCount > 0) {
			randomCount--;

			// If fewer hidden rares remain than the count drawn, the extra passes do nothing.
			if (roids.Count > 0) {
				ActivateRoid (roids [0]);

				activeRoids.Add (roids [0]);

				roids.Remove (roids [0]);
			}
		}
	}
	
	private void SetDistanceChecker (Vector3 location) {
		checkLocation = location;
	}
	
	private void CheckForDistance () {
		if (started && setOnFirstSeen != null && !setOnFirstSeen.set) {
			// With no ship cached, distanceCache keeps its last computed value.
			if (SetStaticShipObject.shipTransformCache != null) {
				distanceCache = SetStaticShipObject.shipTransformCache.position - checkLocation;
			}
			
			magnitudeCache = distanceCache.sqrMagnitude;
			
			if (magnitudeCache < activationDistanceCache) {
				setOnFirstSeen.set = true;
			}
		}
	}
	
	private void CheckForDone () {
		if (started && activeRoids.Count == 0 && roids.Count == 0) {
			gameObject.SetActive(false);
		}
	}

	private void CheckForNormalDestroyed () {
		if (started && setOnFirstNormalDestroyed != null && !setOnFirstNormalDestroyed.set) {
			for (int i = 0; i < normalRoids.Count; i++) {
				if (normalRoids[i].isdead) {
					setOnFirstNormalDestroyed.set = true;

					break;
				}
			}
		}
	}

	private float magnitudeCache;
	private float activationDistanceCache;
	private Vector3 distanceCache;
	private Vector3 checkLocation;
	// Update is called once per frame
	void Update () {
		frameCount++;
		
		// The counter must exceed 20, so the checks run once every 21 frames.
		if (frameCount > frameCounter) {
			frameCount = 0;
			
			// This runs before the death check. After the last rare dies and no batch is left to
			// reveal, the object is disabled on the following check.
			CheckForDone();
			CheckForDistance ();
			CheckForNormalDestroyed ();

			if (CheckRoidsForDeath()) {
				// The flag guard keeps the flag from being set again when this branch repeats
				// while the list is empty.
				if (started && setOnFirstDestroyed != null && !setOnFirstDestroyed.set) {
					setOnFirstDestroyed.set = true;
				}
					
				SetRoidsActive();
			}
		}
	}
}
