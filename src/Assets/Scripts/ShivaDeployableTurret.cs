/*
 * Holds a deployed turret inactive until Shiva has moved away from it. Every 10 frames it checks
 * the distance, and destroys the turret if Shiva is gone. Once the distance reaches
 * spawnDistanceRequirement, it swaps the waiting effects for spawn effects and, after
 * spawnWaitTime, enables the pieces and collider.
 */
using UnityEngine;

public class ShivaDeployableTurret : MonoBehaviour 
{
    public ParticleSystem waitEffects;
    public GameObject spawnEffects;
    public GameObject[] turretPieces;
    public Collider coll;

    public float spawnDistanceRequirement = 5f;
    public float spawnWaitTime = 0.3f;

    int framecount;
	int framecheck = 10;

    void Update ()
    {
        framecount++;
		if (framecount >= framecheck)
		{
			framecount = 0;
            if (Shiva.instance == null || transform == null)
            {
                Destroy(gameObject);
                return;
            }

			if (Vector3.Distance(Shiva.instance.transformCache.position, transform.position) >= spawnDistanceRequirement)
            {
                waitEffects.Stop();
                spawnEffects.SetActive(true);
                Invoke("enableTurret", spawnWaitTime);
            }
		}
	}

    void enableTurret()
    {
        for (int i = 0; i < turretPieces.Length; i++)
            turretPieces[i].SetActive(true);

        coll.enabled = true;
        // Disabling the component stops Update, so the distance check ends once the turret is
        // active.
        enabled = false;
    }
}
