/*
 * Button subsystem for overclock with recharge time taken straight from the ship; a charge is
 * spent only when activation succeeds.
 */
using UnityEngine;

public class SSOverclock : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.OverclockAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.OverclockTime();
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
		if (CombatController.combatcontroller.ActivateOverclock())
		{
			storedCharges--;
		}
	}
}
