using UnityEngine;

public class SetFlagWhenGOActivated : BaseFlagWatcher {
	public GameObject targetGO;
	public bool setFlagTo;

	// Use this for initialization
	void Start () {
		base.Start ();
	}

	// Update is called once per frame
	void Update () {
		bool result = false;
		if(checkOtherFlag==false){
			//Immediately evaluate if an evaluation is required.
			if(targetGO.activeInHierarchy){
				result=true;
			}
			if(result==true){
				flagCache.set=setFlagTo;
				this.gameObject.SetActive(false);
			}

		}else{
			//We now have to evaluate if evaluation is possible.
			if(otherFlage.set==otherTriggerState){
				if(targetGO.activeInHierarchy){
					result=true;
				}
				if(result==true){
					flagCache.set=setFlagTo;
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
