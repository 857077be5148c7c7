/*
 * Button subsystem for the temporal field with recharge time taken straight from the ship; a
 * charge is spent only when activation succeeds.
 */
using UnityEngine;

public class SSTemporalField : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.TemporalFieldAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.TemporalFieldTime();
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
		if (CombatController.combatcontroller.ActivateTemporalField())
		{
			storedCharges--;
		}
	}
}
