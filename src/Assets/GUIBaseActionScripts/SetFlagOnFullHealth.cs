/*
 * Once current health divided by maximum health reaches healthpercentage, writes setFlagOnReaching
 * to the watched flag and deactivates. With checkOtherFlag on, the other flag must also equal
 * otherTriggerState.
 */
using UnityEngine;

public class SetFlagOnFullHealth : BaseFlagWatcher {
	public float healthpercentage;
	public bool setFlagOnReaching;
	// Use this for initialization
	void Start () {
		base.Start();	
	}
	
	void Update () {
		base.Update();
		if((ShipController.control.gameHealth / ShipController.control.ShipHealth()) >= healthpercentage) {
			if(checkOtherFlag) {
				if(otherFlage.set == otherTriggerState) {
					SetValue();
				} else {
					return;
				}
			} else {
				SetValue();
			}
		}
	}
	
	void SetValue() {
		flagCache.set = setFlagOnReaching;
		spent = true;	
		gameObject.SetActive(false);
	}
}
