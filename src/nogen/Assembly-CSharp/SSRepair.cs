/*
 * Button subsystem for emergency repair with recharge time taken straight from the ship; a charge
 * is spent only when the repair is accepted.
 */
using UnityEngine;

public class SSRepair : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.RepairAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.RepairTime();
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
		if (CombatController.combatcontroller.ActivateEmergencyRepair())
		{
			storedCharges--;
		}
	}
}
