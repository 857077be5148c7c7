using UnityEngine;

// The hardpoint select panel: lists the stored weapons that fit the chosen hardpoint (drone weapons on
// drone points only); selecting one fits it there and puts the weapon it replaces back into storage.
public class WeaponSelect : AnimationDisable
{
	public InventoryTab tabTemplate;
	public Transform tabHolder;

	private HardpointLocation currentLocation;

	public void LoadData(HardpointLocation location)
	{
		currentLocation = location;
		foreach (Transform child in tabHolder)
		{
			Destroy(child.gameObject);
		}
		bool dronePoint = ShipController.control.GetHardpointData(location).DronePoint;
		foreach (WeaponType weapon in InventoryController.InventoryItems())
		{
			if (InventoryController.GetInventoryQuantity(weapon) < 1 || ShipController.control.GetWeaponUpgradeData(weapon).DroneWeapon != dronePoint)
			{
				continue;
			}
			InventoryTab tab = Instantiate(tabTemplate, tabHolder);
			tab.gameObject.SetActive(true);
			tab.weaponSelect = this;
			tab.Load(weapon);
		}
	}

	public void SelectWeapon(WeaponType weapon)
	{
		if (InventoryController.GetInventoryQuantity(weapon) < 1)
		{
			return;
		}
		HardpointData hardpoint = ShipController.control.GetHardpointData(currentLocation);
		InventoryController.DeductItem(weapon);
		if (hardpoint.currentWeaponType != WeaponType.Nothing)
		{
			InventoryController.AddInventoryItem(hardpoint.currentWeaponType);
		}
		hardpoint.currentWeaponType = weapon;
		MothershipGUI.instance.ClosePanel();
		MothershipGUI.instance.OpenPanelHardpointInfoPanel(currentLocation);
		foreach (HardpointPoint hardpointPoint in FindObjectsOfType<HardpointPoint>())
		{
			hardpointPoint.LoadData();
		}
	}
}
