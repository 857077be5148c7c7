/*
 * Button subsystem for the cloak that removes itself when the cloak is unavailable. Its recharge
 * time is divided by the lootbox cooldown-speed bonus, and it spends a charge only when activation
 * succeeds.
 */
using UnityEngine;

public class SSCloak : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.CloakAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.CloakTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.CloakCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivateCloak())
		{
			storedCharges--;
		}
	}
}
