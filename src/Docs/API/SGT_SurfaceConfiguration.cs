/// <summary>
/// This allows you to select the expected shape of the planetary surface, which allows SGT_Planet and SGT_PlanetoidSurface to project the corners to the correct shape.
/// </summary>
public enum SGT_SurfaceConfiguration
{
	Sphere,
	Cube
}
