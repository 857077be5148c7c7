/*
 * Button subsystem for the shotgun that removes itself when the shotgun is unavailable. Its
 * recharge time is divided by the lootbox shotgun cooldown bonus, and a charge is spent only on
 * success.
 */
using UnityEngine;

public class SSShotgun : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.ShotgunAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.ShotgunTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.ShotgunCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivateShotgun())
		{
			storedCharges--;
		}
	}
}
