/*
 * While the inherited flag watch is not spent, blocks cargo drop in the combat controller. Once
 * spent, it lifts the block and deactivates itself.
 */
using UnityEngine;

public class DisallowCargoDropWhileFlagIsSet : BaseFlagWatcher {
	void Start () {
		base.Start();
		if(gameObject.activeInHierarchy && !spent) {
			CombatController.combatcontroller.disallowCargoDrop = true;
		}
	}

	void Update () {
		base.Update();
		if(spent) {
			CombatController.combatcontroller.disallowCargoDrop = false;
			gameObject.SetActive(false);
		}
	}
}
