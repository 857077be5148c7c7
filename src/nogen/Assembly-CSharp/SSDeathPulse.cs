/*
 * Button subsystem for the death pulse, with recharge time divided by the lootbox energy-pulse
 * cooldown bonus; a charge is spent only when the combat controller accepts it.
 */
using UnityEngine;

public class SSDeathPulse : SubSystemButton
{
	private void Start()
	{
		base.Start();
		chargeRechargeTime = ShipController.control.DeathPulseTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.EnergyPulseCooldownSpeed);
	}

	private void Update()
	{
		base.Update();
		if (keydown)
		{
			ActivateDeathPulse();
		}
	}

	public void ActivateDeathPulse()
	{
		if (CombatController.combatcontroller.ActivateDeathPulse())
		{
			storedCharges--;
		}
	}
}
