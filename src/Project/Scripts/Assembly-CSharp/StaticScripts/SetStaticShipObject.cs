/*
 * Publishes the first ship's GameObject, Transform and Rigidbody in static fields for other
 * scripts. Later instances are ignored.
 */
using UnityEngine;

public class SetStaticShipObject : MonoBehaviour {
	
	public static GameObject ship;
    public static Transform shipTransformCache;
    public static Rigidbody rigidbody;

	void Awake ()
    {
		if(ship == null)
        {
			ship = this.gameObject;
            shipTransformCache = transform;
            rigidbody = GetComponent<Rigidbody>();
        }
	}
}
