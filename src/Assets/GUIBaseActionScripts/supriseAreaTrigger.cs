/*
 * Reports a warning to a LootboxAwardGUIEnabler found at start when a tagged collider enters, and
 * removes it on exit. activated lets OnDisable remove it only after an entry not yet cleared by an
 * exit.
 */
using UnityEngine;

public class AreaWarningTrigger : MonoBehaviour {
	public string entranceTag = "Player";
	LootboxAwardGUIEnabler lage;
	bool activated;
	
	// Use this for initialization
	void Start () {
		lage = FindObjectOfType<LootboxAwardGUIEnabler>();
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.CompareTag(entranceTag)) {
			if(lage != null) {
				lage.ReportWarning();
			}
			activated = true;
		}
	}
	
	void OnDisable() {
		if(lage != null && activated) {
			lage.RemoveWarning();
			activated = false;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(col.CompareTag(entranceTag) && lage != null) {
			lage.RemoveWarning();
			activated = false;
		}
	}
}
