/*
 * Button subsystem that deploys point defense and removes itself when that is unavailable. Its
 * recharge time is divided by the lootbox point-defense cooldown bonus, and a charge is spent only
 * on success.
 */
using UnityEngine;

public class SSPointDefense : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.PointDefenseAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.PointDefenseTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePointDefenseCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivatePointDefense())
		{
			storedCharges--;
		}
	}
}
