using UnityEngine;

public class DisableObjectOnStartIfFlagMatches : BaseFlagWatcher {

	
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {

		this.enabled = false;

	}
}
