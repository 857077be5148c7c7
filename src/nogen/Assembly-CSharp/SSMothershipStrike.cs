/*
 * Button subsystem for the mothership strike, with recharge time divided by the lootbox strike
 * cooldown bonus; a charge is spent only when the strike is accepted.
 */
using UnityEngine;

public class SSMothershipStrike : SubSystemButton
{
	private void Start()
	{
		base.Start();
		chargeRechargeTime = ShipController.control.MothershipStrikeTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.MothershipeStrikeCooldownSpeed);
	}

	private void Update()
	{
		base.Update();
		if (keydown)
		{
			ActivateStrike();
		}
	}

	public void ActivateStrike()
	{
		if (CombatController.combatcontroller.ActivateMothershipStrike())
		{
			storedCharges--;
		}
	}
}
