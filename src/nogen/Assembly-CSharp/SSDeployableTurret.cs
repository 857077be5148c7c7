/*
 * One button class serves four deployable turret kinds. turretType selects the ship recharge time
 * and lootbox cooldown bonus used at Start, and the combat controller call made on activation. A
 * charge is spent only when that call succeeds, and the object removes itself when deployable
 * turrets are unavailable.
 */
using System;
using UnityEngine;

public class SSDeployableTurret : SubSystemButton
{
	public SubSystemType turretType;

	private void Start()
	{
		base.Start();
		if (!ShipController.control.DeployableTurretAvailable())
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// E.g. a base time of 30 with a cooldown-speed bonus of 1.5 gives a 20 second recharge;
		// any other type keeps the inspector value.
		switch (turretType)
		{
		case SubSystemType.DeployableRocket:
			chargeRechargeTime = ShipController.control.DeployableRocketTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployableRocketCooldownSpeed);
			break;
		case SubSystemType.DeployableRail:
			chargeRechargeTime = ShipController.control.DeployableRailTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployableRailCooldownSpeed);
			break;
		case SubSystemType.DeployableDLA:
			chargeRechargeTime = ShipController.control.DeployableDLATime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployableDLACooldownSpeed);
			break;
		case SubSystemType.DeployableTurret:
			chargeRechargeTime = ShipController.control.DeployableTurretTime() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePulseLaserCooldownSpeed);
			break;
		}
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
		// Types outside these four cases do nothing and spend no charge.
		switch (turretType)
		{
		case SubSystemType.DeployableRocket:
			if (CombatController.combatcontroller.ActivateDeployableRocket())
			{
				storedCharges--;
			}
			break;
		case SubSystemType.DeployableRail:
			if (CombatController.combatcontroller.ActivateDeployableRail())
			{
				storedCharges--;
			}
			break;
		case SubSystemType.DeployableDLA:
			if (CombatController.combatcontroller.ActivateDeployableDLA())
			{
				storedCharges--;
			}
			break;
		case SubSystemType.DeployableTurret:
			if (CombatController.combatcontroller.ActivateDeployableTurret())
			{
				storedCharges--;
			}
			break;
		}
	}
}
