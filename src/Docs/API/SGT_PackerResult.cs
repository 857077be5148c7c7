/// <summary>
/// What was the result of merging?
/// </summary>
public enum SGT_PackerResult
{
	/// <summary>
	/// The bitmaps were successfully merged.
	/// </summary>
	Success,
	/// <summary>
	/// One of the Texture2D atlases you provided were too small for the bitmaps to fit.
	/// </summary>
	AtlasTooSmall,
	/// <summary>
	/// More Texture2D atlases are required to fit the bitmaps.
	/// </summary>
	NotEnoughAtlases,
	/// <summary>
	/// For some reasons unknown the merge couldn't be done.
	/// </summary>
	Unknown
}
