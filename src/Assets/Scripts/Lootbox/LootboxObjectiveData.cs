/*
 * Serializable holder for a single integer, for Unity's serialized data.
 */
using System;
using UnityEngine;

[Serializable]
public class LootboxObjectiveData
{
    public int value;
}
