/*
 * Serializable pairing of a subsystem type with the slot it occupies.
 */
using System;

[Serializable]
public class SubSystemData
{
	public SubSystemType subSystemType;

	public SubSystemLocation subSystemLocation;
}
