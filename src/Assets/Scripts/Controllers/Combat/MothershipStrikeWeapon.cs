/*
 * Fires a salvo of strike launchers. Fire schedules one LaunchMissile per unit of strike quantity,
 * spaced by the time between launches. Each launch spawns a launcher near launcherLocation and
 * aims it at the stored target with random scatter.
 */
using UnityEngine;

public class MothershipStrikeWeapon : MonoBehaviour {

	public GameObject launcher;
	public Transform launcherLocation;
	private Transform transformcache;
	private Vector3 targetloc;

	public float radius;
	public float fireRadius;

	public bool activeOnThisLevel = true;

	public AudioSource missileLaunchSound;
	public AudioSource launchFailSound;

	// Use this for initialization
	void Start () {
		transformcache = transform;
	}

	public void Fire(Vector3 position) {
		int i = ShipController.control.MothershipStrikeQuantity ();
		// Shared by all pending launches; calling Fire again before they run retargets them.
		targetloc = position;


		float time = 0;
		float max = ShipController.control.MothershipStrikeTimeBetweenLaunch ();

		// E.g. quantity 3 with spacing 0.5 schedules launches at 0, 0.5 and 1.0 seconds.
		for (int j = 0; j < i; j++) {
			Invoke("LaunchMissile", time);
			time += max;
		}
		missileLaunchSound.Play ();
	}

	public void FireFail() {
		launchFailSound.Play ();
	}

	void LaunchMissile() {

		Vector3 rand = StarMaths.randomPointInsideCircle (radius);

		// The circle point's x and y become x and z, so the offset lies on the horizontal plane.
		rand = new Vector3 (rand.x, 0, rand.y);

		Vector3 fireRand = StarMaths.randomPointInsideCircle (fireRadius);
		fireRand = new Vector3 (fireRand.x, 0, fireRand.y);

		GameObject go;
		go = Instantiate (launcher, launcherLocation.position + rand, Quaternion.identity) as GameObject;
		go.SetActive (true);
		go.GetComponent<MothershipStrikeLauncherHandler> ().Fire (targetloc + fireRand);
	}
}
