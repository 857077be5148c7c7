/*
 * Holds inspector data for a mount point: its tag, weapon type and name.
 */
using UnityEngine;

public class Hardpoint : MonoBehaviour
{

    public string hardpointTag;
    public WeaponType weapType;
    public string hardpointFriendlyName;
}
