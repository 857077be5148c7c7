/*
 * A serializable record for one weapon upgrade: the weapon type and the type it upgrades to,
 * texts, buy, sell and nano costs, flags, and four stat bars the Inspector limits to 0 to 1.
 */
using UnityEngine;
[System.Serializable]
public class WeaponUpgradeHolder
{

    public int weaponLevel = 1;
    public bool upgradeCanBeUnlocked = false;
    public WeaponType weapType;
    public WeaponType weaponUpgradesTo;
    public bool DroneWeapon;
    public string friendlyName;
    public string descriptionText;
    public int cost = 0;
    public int nanoCost = 0;
    public int nanoSellAmount = 0;
    public int unlockCost;
    public string guiCostString;
    public int sellCost = 0;
    public string sellCostString;
    public bool blockRemoval;
    [Header("Special Stats")]
    public bool hasSpecialStat;
    public string specialStatName;
    public bool advancedWeapon;
    public bool experimentalWeapon;
    [Range(0, 1)]
    public float ROF = 0.1f;
    [Range(0, 1)]
    public float Damage = 0.1f;
    [Range(0, 1)]
    public float PowerUsage = 0.1f;
    [Range(0, 1)]
    public float SpecialStat = 0.1f;

    /// <summary>
    /// A weapon counts as unlocked once the controller's turretLevel reaches weaponLevel. For
    /// example, turretLevel 3 unlocks weapon levels 1 to 3.
    /// </summary>
    public bool isUnlocked()
    {
        return ShipController.control.turretLevel >= weaponLevel;
    }

}
