/*
 * When the scene starts, if the ship controller's custom level is "endless", starts endless mode
 * half a second later.
 */
using UnityEngine;

public class EndlessStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
            Debug.Log("Ship controller custom game: " + ShipController.control.customLevel);
		if (ShipController.control.customLevel == "endless")
		{
                  // Invoke finds the method by its name string, so renaming StartEndless without
                  // changing this string would stop the call.
                  Invoke("StartEndless", 0.5f);
		}
	}

      void StartEndless()
      {
            EndlessController.instance.StartEndless();
      }
}
