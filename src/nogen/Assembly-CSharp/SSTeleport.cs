/*
 * Button subsystem for teleport with recharge time taken straight from the ship; a charge is spent
 * only when the teleport is accepted.
 */
using UnityEngine;

public class SSTeleport : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.TeleportAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.TeleportTime();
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
		if (CombatController.combatcontroller.ActivateTeleport())
		{
			storedCharges--;
		}
	}
}
