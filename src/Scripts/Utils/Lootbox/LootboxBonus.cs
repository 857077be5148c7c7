/*
 * Serializable settings for one lootbox bonus type: its name, description, category, trash and
 * elite value ranges, roll scores, maximum value and divided flag.
 */
using UnityEngine;
using TMPro;
using System;

[Serializable]
public class LootboxBonus
{
    public LootboxBonusType bonusType;            
    public string name = string.Empty;
    public string description;
    public LootboxBonusTypeCategory typeCategory;
    public float trashRangeMin;
    public float trashRangeMax = 0.01f;
    public float eliteRangeMin;
    public float eliteRangeMax = 0.01f;
    public int rollScore = 1;
    public int eliteRollScore = 1;
    public float maximumValue = 0.5f;
    public bool dividedValue;


    public LootboxBonus()
    {

    }

}
