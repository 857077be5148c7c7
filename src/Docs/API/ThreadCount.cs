/// <summary>
/// In what way the AstarPath object should determine how many threads it should use for pathfinding.
/// </summary>
public enum ThreadCount
{
	/// <summary>
	/// Use a heuristic for determining how many threads to use.
	/// </summary>
	AutomaticLowLoad = -1,
	/// <summary>
	/// Use a heuristic for determining how many threads to use, assuming the thread count will be used for heavy calculations.
	/// </summary>
	AutomaticHighLoad = -2,
	/// <summary>
	/// Disable multithreading.
	/// </summary>
	None = 0,
	/// <summary>One thread will be used</summary>
	One = 1,
	/// <summary>Two threads will be used.</summary>
	Two = 2,
	/// <summary>Three threads will be used.</summary>
	Three = 3,
	/// <summary>Four threads will be used.</summary>
	Four = 4,
	/// <summary>Five threads will be used.</summary>
	Five = 5,
	/// <summary>Six threads will be used.</summary>
	Six = 6,
	/// <summary>Seven threads will be used.</summary>
	Seven = 7,
	/// <summary>Eight threads will be used.</summary>
	Eight = 8
}
