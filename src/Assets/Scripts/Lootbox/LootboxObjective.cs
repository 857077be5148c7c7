using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class LootboxObjective
{
    public string name;
    public LootboxCategory category;
    //over how much value it takes to complete this objective?
    public int levelUpValue;
    //when value of held category is equal or greater than its levelupvalue, how much bonus points are awarded?
    public int levelUpBonusValue;
    //what values are required to reach each level? numbers in this array should always be great or equal to zero.
    public int[] objectiveValues;
}
