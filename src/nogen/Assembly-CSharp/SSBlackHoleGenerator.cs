/*
 * Button subsystem for the black hole generator, with recharge time divided by the lootbox
 * cooldown-speed bonus; a charge is spent only on a successful activation.
 */
using UnityEngine;

public class SSBlackHoleGenerator : SubSystemButton
{
	private void Start()
	{
		base.Start();
		chargeRechargeTime = ShipController.control.BlackHoleTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.AbyssGeneratorCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivateBlackHoleGenerator())
		{
			storedCharges--;
		}
	}
}
