/*
 * Button subsystem for the ion storm with recharge time taken straight from the ship; a charge is
 * spent only when activation succeeds.
 */
using UnityEngine;

public class SSIONStorm : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.IONStormAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.IONStormTime();
	}

	private void Update()
	{
		base.Update();
		if (keydown)
		{
			Activate();
		}
	}

	public void Activate()
	{
		if (CombatController.combatcontroller.ActivateIONStorm())
		{
			storedCharges--;
		}
	}
}
