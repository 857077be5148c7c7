/*
 * Button subsystem for the rocket barrage with recharge time taken straight from the ship; a
 * charge is spent only when the combat controller accepts the barrage.
 */
using UnityEngine;

public class SSRocketBarrage : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.RocketBarrageAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.RocketBarrageTime();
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
		if (CombatController.combatcontroller.ActivateRocketBarrage())
		{
			storedCharges--;
		}
	}
}
