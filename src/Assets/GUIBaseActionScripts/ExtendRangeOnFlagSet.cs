using UnityEngine;

public class ExtendRangeOnFlagSet : BaseFlagWatcher {
	public float range;
	// Use this for initialization
	void Start () {
		base.Start();	
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();	
		if(spent) {
			Boundary[] bs = GameObject.FindObjectsOfType<Boundary>();
			foreach(Boundary b in bs) {
				b.UpdateSize(range);
			}
			LevelController.levelcontroller.sceneWidth = range;
			gameObject.SetActive(false);
		}
	}
}
