/*
 * Sets disallowRepair at start unless inactive or already spent. It clears the flag and
 * deactivates itself once the base watcher reports spent.
 */
using UnityEngine;

public class DisallowRepairWhileFlagIsSet : BaseFlagWatcher {
	void Start () {
		base.Start();
		if(gameObject.activeInHierarchy && !spent) {
			CombatController.combatcontroller.disallowRepair = true;
		}
	}

	void Update () {
		base.Update();
		if(spent) {
			CombatController.combatcontroller.disallowRepair = false;
			gameObject.SetActive(false);
		}
	}
}
