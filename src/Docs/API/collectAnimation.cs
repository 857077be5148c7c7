public enum collectAnimation
{
	Shrink,
	Fizzle,
	Explode
}
