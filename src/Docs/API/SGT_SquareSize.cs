/// <summary>
/// The different square sizes that the PowerSprite stitcher can create.
/// </summary>
public enum SGT_SquareSize
{
	/// <summary>
	/// 32x32 pixels.
	/// </summary>
	Square32 = 32,
	/// <summary>
	/// 64x64 pixels.
	/// </summary>
	Square64 = 64,
	/// <summary>
	/// 128x128 pixels.
	/// </summary>
	Square128 = 128,
	/// <summary>
	/// 256x256 pixels.
	/// </summary>
	Square256 = 256,
	/// <summary>
	/// 512x512 pixels.
	/// </summary>
	Square512 = 512,
	/// <summary>
	/// 1024x1024 pixels.
	/// </summary>
	Square1024 = 1024,
	/// <summary>
	/// 2048x2048 pixels.
	/// </summary>
	Square2048 = 2048
}
