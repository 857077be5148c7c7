/*
 * Passive subsystem that removes itself when phase boost is unavailable; otherwise it checks every
 * frame and turns the combat controller's phase boost on whenever it is off.
 */
using UnityEngine;

public class SSPhaseBoost : SubSystemPassive
{
	private void Start()
	{
		if (!ShipController.control.PhaseBoostAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
	}

	private void Update()
	{
		base.Update();
		if (!CombatController.combatcontroller.phaseBoost)
		{
			Activate();
		}
	}

	public void Activate()
	{
		CombatController.combatcontroller.ActivatePhaseBoost();
	}

	public void Deactivate()
	{
		CombatController.combatcontroller.DeactivatePhaseBoost();
	}
}
