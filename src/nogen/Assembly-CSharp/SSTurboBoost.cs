/*
 * Button subsystem for turbo with recharge time taken straight from the ship; a charge is spent
 * only when the combat controller accepts it.
 */
using UnityEngine;

public class SSTurboBoost : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.TurboAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.TurboTime();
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
		if (CombatController.combatcontroller.ActivateTurbo())
		{
			storedCharges--;
		}
	}
}
