/*
 * Button subsystem for target acquisition with recharge time taken straight from the ship; a
 * charge is spent only when activation succeeds.
 */
using UnityEngine;

public class SSTargetAcquisition : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.TargetAcqusitionAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.TargetAcquisitionTime();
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
		if (CombatController.combatcontroller.ActivateTargetAcquisition())
		{
			storedCharges--;
		}
	}
}
