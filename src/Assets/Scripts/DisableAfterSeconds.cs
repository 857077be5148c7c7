/*
 * Deactivates its GameObject disableTime seconds after Start by using a delayed Invoke.
 */
using UnityEngine;

public class DisableAfterSeconds : MonoBehaviour {

	void Start () {
        Invoke("DisableMe", disableTime);
	}

    void DisableMe()
    {
        gameObject.SetActive(false);
    }
	public float disableTime = 10f;
}
