/*
 * Button subsystem for the forward beam that removes itself when the beam is unavailable. Its
 * recharge time is divided by the lootbox cooldown-speed bonus, and a charge is spent only on
 * success.
 */
using UnityEngine;

public class SSForwardBeam : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.ForwardBeamAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.ForwardBeamTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.ForwardBeamCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivateForwardBeam())
		{
			storedCharges--;
		}
	}
}
