/*
 * Button subsystem for battery recharge whose recharge time comes straight from the ship; a key
 * press spends a charge only when the combat controller accepts the activation.
 */
using UnityEngine;

public class SSBattery : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.BatteryAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.BatteryTime();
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
		if (CombatController.combatcontroller.ActivateBatteryRecharge())
		{
			storedCharges--;
		}
	}
}
