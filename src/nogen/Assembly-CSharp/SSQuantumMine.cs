/*
 * Button subsystem for the quantum mine with recharge time taken straight from the ship; a charge
 * is spent only when the combat controller accepts the activation.
 */
using UnityEngine;

public class SSQuantumMine : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.QuantumMineAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.QuantumMineTime();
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
		if (CombatController.combatcontroller.ActivateQuantumMine())
		{
			storedCharges--;
		}
	}
}
