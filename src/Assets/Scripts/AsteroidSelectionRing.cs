/*
 * Shows a spinning ring over the asteroid last passed to SetAsteroidTarget. Each call re-enables
 * the ring and resets the deselect timer. Update hides the ring once deselectTime passes without a
 * new call or the asteroid's health drops below zero. Until then it spins the ring at a speed read
 * from a curve of the asteroid's remaining health fraction.
 */
using UnityEngine;

public class AsteroidSelectionRing : MonoBehaviour {
    public Asteroid roid;
    Transform transformcache;
    public float deselectTime;
    float deselectTimer;
    public MeshRenderer ringObject;
    public AnimationCurve spinSpeedAtAsteroidHealth;
    public float spinSpeed;
    public bool followRoid;
    float calcCache;

	// Use this for initialization
	void Start () {
        transformcache = transform;
	}
	
	// Update is called once per frame
	void Update () {
        if (roid != null) {
            deselectTimer += Time.deltaTime;
            if (deselectTimer > deselectTime || roid.health < 0) {
                roid = null;
                ringObject.enabled = false;
            } else {
                // calculate rotation info
                calcCache = roid.health / roid.startHealth;
                // attach to roid
                if (followRoid) {
                    transformcache.position = roid.transformcache.position;
                }
                // Spin per frame is curve(health / startHealth) times spinSpeed; for example, a
                // curve value of 0.5 with spinSpeed 4 turns the ring 2 degrees about Z each frame.
                transformcache.Rotate(new Vector3(0, 0, spinSpeedAtAsteroidHealth.Evaluate(calcCache) * spinSpeed));
            }
        } else {
            if (ringObject.enabled) {
                ringObject.enabled = false;
            }
        }
	}

    public void SetAsteroidTarget(Asteroid target) {
        if (roid == null || roid != target) {
            roid = target;
            // The ring snaps to the new target only while it has health above zero; otherwise it
            // keeps its previous position.
            if (roid.health > 0) {
                transformcache.position = target.transformcache.position;
            }
        }
        if (!ringObject.enabled) {
            ringObject.enabled = true;
        }
        deselectTimer = 0;
    }
}
