using UnityEngine;

public class RefreshPathfindingAfterEnable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("UpdatePath", .01f);
	}
	
	void UpdatePath() {
		AstarPath.active.Scan();
	}
}
