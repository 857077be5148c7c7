using UnityEngine;
using BaseAI;
using System;

// LoadoutPack class, for the player loadout to be perstisted between scenes.
[System.Serializable]
public class LoadoutPack
{
    // Each collection index corresponds to its respective class enumerable.
    public LoadoutHardpointData[] hardpoints;
    public LoadoutSubsystemData[] subsystems;
    public LoadoutSystemLevelData[] systemupgrades;

    public string name;

    // Default constructor
    public LoadoutPack()
    {
        
    }

    // Extra init to set the default values on the different enumerables.
    public void Init()
    {
        int hardPointCount = ShipController.control.hardPoints.Length;
        int subSystemCount = ShipController.control.subSystemData.Length;
        int systemUpgradeCount = ShipController.control.systemUpgrades.Length;

        name = string.Empty;


        hardpoints = new LoadoutHardpointData[hardPointCount];
        for (int i = 0; i < hardPointCount; i++)
        {
            hardpoints[i] = new LoadoutHardpointData();
        }

        subsystems = new LoadoutSubsystemData[subSystemCount];
        for (int i = 0; i < subSystemCount; i++)
        {
            subsystems[i] = new LoadoutSubsystemData();
        }

        systemupgrades = new LoadoutSystemLevelData[systemUpgradeCount];
        for (int i = 0; i < systemUpgradeCount; i++)
        {
            systemupgrades[i] = new LoadoutSystemLevelData();
        }
    }

    // GetSubsystemLevel return the level of the corresponding SubSystemType related SystemUpgradeType entry at position [i] of this pack.
    public int GetSubsystemLevel(SubSystemType type)
    {
        for (int i = 0; i < ShipController.control.systemUpgrades.Length; i++)
        {

            if (ShipController.control.systemUpgrades[i].isSubsystemUpgrade)
            {
                if (ShipController.control.SystemUpgradeToSubSystemType(ShipController.control.systemUpgrades[i].upgradeType) == type)
                {
                    for (int j = 0; j < systemupgrades.Length; j++)
                    {
                        if (systemupgrades[j].systemupgradetype == ShipController.control.systemUpgrades[i].upgradeType)
                        {
                            return systemupgrades[j].level;
                        }
                    }
                }
            }
        }

        return 1;
    }

    public static bool operator == (LoadoutPack obj1, LoadoutPack obj2)
    {
        bool equal = true;

        if (ReferenceEquals(obj1, obj2))
            return true;
        if (ReferenceEquals(obj1, null) || ReferenceEquals(obj2, null))
            return false;

        if (obj1.hardpoints.Length == obj2.hardpoints.Length)
        {
            for (int i = 0; i < obj1.hardpoints.Length; i++)
            {
                if (obj1.hardpoints[i] != obj2.hardpoints[i])
                {
                    return false;
                }
            }

            if (obj1.subsystems.Length == obj2.subsystems.Length)
            {
                for (int i = 0; i < obj1.subsystems.Length; i++)
                {
                    if (obj1.subsystems[i] != obj2.subsystems[i])
                    {
                        return false;
                    }
                }

                if (obj1.systemupgrades.Length == obj2.systemupgrades.Length)
                {
                    for(int i = 0; i < obj1.systemupgrades.Length; i++)
                    {
                        if (obj1.systemupgrades[i] != obj2.systemupgrades[i])
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return equal;
    }

    public static bool operator != (LoadoutPack obj1, LoadoutPack obj2)
    {
        bool equal = obj1 == obj2;

        return !equal;
    }
}

// Struct container for the different loadout's hardpoint data.
[System.Serializable]
public struct LoadoutHardpointData
{
    public HardpointLocation location; // this is loaded in the same order as listed in ShipController hardPoints array. Either add it manually or load it happens on after awake.
    public WeaponType weapon;

    public static bool operator ==(LoadoutHardpointData obj1, LoadoutHardpointData obj2)
    {
        
        Debug.Log("Inside struct compare for loadouthardpointdata");
        return (obj1.location == obj2.location && obj1.weapon == obj2.weapon);
    }

    public static bool operator !=(LoadoutHardpointData obj1, LoadoutHardpointData obj2)
    {
        
        return !(obj1.location == obj2.location && obj1.weapon == obj2.weapon);
    }
}

// Struct container for the different loadout's subsystem data.
[System.Serializable]
public struct LoadoutSubsystemData
{
    public SubSystemType subsystemtype; // this is loaded in the same order as listed in ShipController subSystemData array. Either add it manually or loadit happens on after awake.
    public SubSystemLocation location;

    public static bool operator ==(LoadoutSubsystemData obj1, LoadoutSubsystemData obj2)
    {
        return (obj1.location == obj2.location && obj1.subsystemtype == obj2.subsystemtype);
    }

    public static bool operator !=(LoadoutSubsystemData obj1, LoadoutSubsystemData obj2)
    {
        return !(obj1.location == obj2.location && obj1.subsystemtype == obj2.subsystemtype);
    }
}

// Struct container for the different loadout's systemupgrade data.
[System.Serializable]
public struct LoadoutSystemLevelData
{
    public SystemUpgradeType systemupgradetype; //this is loaded in the same order as listed in ShipController systemUpgrades array. Either add it manually or loadit happens after awake.
    public int level;

    public static bool operator ==(LoadoutSystemLevelData obj1, LoadoutSystemLevelData obj2)
    {
        return (obj1.systemupgradetype == obj2.systemupgradetype && obj1.level == obj2.level);
    }

    public static bool operator !=(LoadoutSystemLevelData obj1, LoadoutSystemLevelData obj2)
    {
        return !(obj1.systemupgradetype == obj2.systemupgradetype && obj1.level == obj2.level);
    }
}
