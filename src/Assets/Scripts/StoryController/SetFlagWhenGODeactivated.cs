using UnityEngine;

public class SetFlagWhenGODeactivated : BaseFlagWatcher {
	public GameObject targetGO;
	public bool setFlagTo;
	// Use this for initialization
	void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	void Update () {
		bool result = false;
		if (otherFlage.set == otherTriggerState) {
			if (targetGO.activeInHierarchy==false) {
				result=true;
			}		
		}
		if(result==true){
			flagCache.set=setFlagTo;
			this.gameObject.SetActive(false);
		}		
	}
}
