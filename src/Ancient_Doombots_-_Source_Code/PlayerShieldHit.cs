/*
 * Keeps a static reference to the first instance that starts and forwards shield hit positions to
 * the mobile force field.
 */
using UnityEngine;
using Forge3D;

public class PlayerShieldHit : MonoBehaviour {

	private Transform shieldTransform;

	public GameObject shield;

	public Transform modelTransform;
	public float angle;
	public static PlayerShieldHit pshit;

	public LayerMask shieldLayer;

	Transform transformCache;
	bool shieldOn;

	public Forcefield forcefield;

	public Forcefield_Mobile mobileForceField;

	Vector3 poscache;

	Vector3 angleCache;

	void Start () {
		// Later instances leave pshit pointing at the first one.
		if (pshit == null)
			pshit = this;

		shieldTransform = shield.transform;

        transformCache = transform;
	}

	public void ShieldHit (Vector3 position)
    {
        // Skipped when no mobile force field is assigned, and the second argument is fixed at 1.
        if (mobileForceField != null)
            mobileForceField.OnHit(position, 1f);
    }
}
