/*
 * Applies one of the configured loadouts to the player's ship by writing its weapon types into the
 * ship's hardpoints, destroying the objects now under every hardpoint and having the weapon
 * controller reload hardpoint data. inGameSwitch picks the mode: a mid-game swap first empties the
 * weapon controller, while a level start also sets collected resources and fuel from the loadout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadoutManager : MonoBehaviour
{
    public Loadout[] loadouts;

    public bool inGameSwitch;

    /// <summary>
    /// Early level loading to player!
    /// </summary>
    public void SetLoadOut(int loadout)
    {
        // Item i goes to hardpoint i, so the ship needs at least as many hardpoints as the chosen
        // loadout has items.
        for (int i = 0; i < loadouts[loadout].loadoutitems.Length; i++)
        {
            ShipController.control.hardPoints[i].currentWeaponType = loadouts[loadout].loadoutitems[i];
        }

        Hardpoint[] rawWeapons = FindObjectsOfType<Hardpoint>();

        List<GameObject> holders = new List<GameObject>();

        if(inGameSwitch)
        {
            WeaponControl.weaponcontrol.ClearWeapons();
            List<BaseWeapon> b = WeaponControl.weaponcontrol.RawWeaponList();
            for (int i = b.Count - 1; i > -1; i--)
            {
                WeaponControl.weaponcontrol.Remove(b[i]);
                
            }
            b = null;

           
        }
        foreach (Hardpoint hardPoint in rawWeapons)
        {
            for (int i = hardPoint.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(hardPoint.transform.GetChild(i).gameObject);
            }
        }
        WeaponControl.weaponcontrol.ReloadHardPointData();
        if(!inGameSwitch)
        {
            ShipController.control.FindLevelDataByTag("leveltemplate").resourcesCollected = loadouts[loadout].resourcesCollected;
            ShipController.control.gameFuel = loadouts[loadout].fuelLevel;
            ShipController.control.baseFuel = loadouts[loadout].fuelLevel;
        }
    }
}
