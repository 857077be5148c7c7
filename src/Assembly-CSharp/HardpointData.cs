/// <summary>
/// A serializable data holder with only public fields and no behavior, describing one hardpoint's
/// placement, unlock state, price and fitted weapon.
/// </summary>
[System.Serializable]
public class HardpointData
{
	public string hardpointtag;

	public HardpointLocation location;

	public bool unlocked;

	public float unlockedprice;

	public string unlockpricetext;

	public string friendlyName;

	public WeaponType currentWeaponType;

	public bool DronePoint;

	public bool firegroup;
}
