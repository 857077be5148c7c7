/// <summary>
/// How should the area around fit rects be handled?
/// </summary>
public enum SGT_PackerBorder
{
	/// <summary>
	/// The area around fit rects will be transparent, which is very useful if you want to include a border yourself.
	/// </summary>
	Transparent,
	/// <summary>
	/// The area around fit rects will be filled with copies of the nearest pixel's color, to prevent sampling artifacts.
	/// </summary>
	Clamp,
	/// <summary>
	/// The area around fit rects will be filled with the inside of the fit rect, to prevent sampling artifacts, and fix seamless textures.
	/// </summary>
	Repeat
}
