using UnityEngine;

public class SetFlagOnColliderTriggerEnter : BaseFlagWatcher {
	public string TagToCheck = "Player";
	
	
	// Use this for initialization
	void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider col){
		if (col.CompareTag(TagToCheck)) {
			flagCache.set = true;
			this.gameObject.SetActive (false);
		}
	}
}
