/*
 * Plays the overclock effect and sound, and gives CombatController a cooldown bonus and its
 * duration.
 */
using UnityEngine;

public class Overclock : MonoBehaviour {

	public void Activate() {

		ShipGraphics.instance.OverclockActive.Play ();		
		ShipGraphics.instance.OverclockActiveSound.Play ();
		CombatController.combatcontroller.cooldownBonus = ShipController.control.OverclockSpeedBonus ();
		CombatController.combatcontroller.cooldownBonusTimer = ShipController.control.OverclockActivationTime ();
	}

}
