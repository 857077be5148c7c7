/*
 * Passive subsystem that removes itself when the ship has no alternator; otherwise it checks every
 * frame and turns the combat controller's alternator on whenever it is off.
 */
using UnityEngine;

public class SSAlternator : SubSystemPassive
{
	private void Start()
	{
		if (!ShipController.control.AlternatorAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
	}

	private void Update()
	{
		base.Update();
		if (!CombatController.combatcontroller.alternatorActive)
		{
			Activate();
		}
	}

	public void Activate()
	{
		CombatController.combatcontroller.ActivateAlternator();
	}

	public void Deactivate()
	{
		CombatController.combatcontroller.DeactivateAlternator();
	}
}
