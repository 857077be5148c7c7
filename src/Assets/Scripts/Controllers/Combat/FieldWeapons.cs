/*
 * Returns the first BlackholeWeapon on this object or its children, including inactive ones.
 */
using UnityEngine;

public class FieldWeapons : MonoBehaviour {

    public BlackholeWeapon GetBlackholeWeapon()
    {
        return GetComponentInChildren<BlackholeWeapon>(true);
    }
}
