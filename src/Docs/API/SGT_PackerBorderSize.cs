/// <summary>
/// How much border should be added around fit rects?
/// </summary>
public enum SGT_PackerBorderSize
{
	None,
	OnePixel,
	TenPercent,
	TwentyPercent,
	ThirtyPercent,
	FourtyPercent,
	FiftyPercent
}
