/*
 * Button subsystem for deployable mines that removes itself when mines are unavailable. Its
 * recharge time is divided by the lootbox mine cooldown bonus, and a charge is spent only on
 * success.
 */
using UnityEngine;

public class SSMine : SubSystemButton
{
	private void Start()
	{
		if (!ShipController.control.MineAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
		chargeRechargeTime = ShipController.control.MineTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployableMinesCooldownSpeed);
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
		if (CombatController.combatcontroller.ActivateMine())
		{
			storedCharges--;
		}
	}
}
