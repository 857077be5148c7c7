/// <summary>
/// This is used to define how the start positions will be distributed in an SGT_Starfield.
/// </summary>
public enum SGT_StarfieldDistribution
{
	/// <summary>
	/// The stars will be randomly spread across the surface of a sphere (ZYX axis).
	/// </summary>
	OnSphere,
	/// <summary>
	/// The stars will be randomly spread across the surface of a dome (ZYX axis).
	/// </summary>
	OnDome,
	/// <summary>
	/// The stars will be randomly spread across the surface of a circle (ZYX axis).
	/// </summary>
	OnCircle,
	/// <summary>
	/// The stars will be randomly spread across the surface of a cube (ZYX axis).
	/// </summary>
	OnCube,
	/// <summary>
	/// The stars will be randomly spread through the volume of a sphere (ZYX axis).
	/// </summary>
	InSphere,
	/// <summary>
	/// The stars will be randomly spread through the volume of a dome (ZYX axis), which is like a sphere that's been cut off at 180 degrees (ZYX axis).
	/// </summary>
	InDome,
	/// <summary>
	/// The stars will be randomly spread through the volume of a circle (ZYX axis).
	/// </summary>
	InCircle,
	/// <summary>
	/// The stars will be randomly spread through the volume of a cube (ZYX axis).
	/// </summary>
	InCube,
	/// <summary>
	/// The stars will be randomly spread across the surface of an elliptical galaxy, which is a squashed ring with clusters on the inner region, and a few outliers in the outliers (ZYX axis).
	/// </summary>
	EllipticalGalaxy
}
