/*
 * Holds one endless-mode wave as a list of EndlessWaveItem entries and keeps running totals of
 * danger, performance and duration in step with them. AddWaveItem has each item compute its own
 * numbers, resets its spawn flags and adds the numbers to the totals. TopUpDifficulty then raises
 * random items' multipliers until total danger reaches a target. It removes an item's old numbers
 * before each change and adds the new ones, so the totals stay the item sums. EndlessSpawnLocation
 * pairs a point with a radius, and EndlessWaveBadge holds a title, a sprite and a low/high value
 * pair.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class EndlessWave
{
    public float score;
    public float dangerRating;
    /// <summary>
    /// Starts at 1 while dangerRating and waveDuration start at 0. Two items with
    /// basePerformanceRating 5 and quantity 1 therefore give 11, not 10.
    /// </summary>
    public float performanceRating = 1;
    public float rewardRU;
    public float rewardLB;
    public float waveDuration;//In seconds
    public float asteroidRU;

    public List<EndlessWaveItem> items;
    public List<EndlessSpawnLocation> spawnedLocations = new List<EndlessSpawnLocation>();

    /// <summary>
    /// Scratch index used only by TopUpDifficulty.
    /// </summary>
    private int randChoice;

    public EndlessWave()
    {

    }

    //Add a new wave item into the wave. Recalculate things like dangerRating and performanceRating
    public void AddWaveItem(EndlessWaveItem item)
    {
        if (items == null)
        {
            items = new List<EndlessWaveItem>();
        }

        // The item's calced values must be filled before the totals below read them. They come
        // from its current multipliers and quantity.
        item.CalcDangerRating();
        item.CalcPerformanceRating();
        item.CalcSecondsAdd();
        // The item always enters the wave alive and unspawned, whatever flags it held before.
        item.dead = false;
        item.finishedSpawn = false;
        item.spawnStarted = false;
        items.Add(item);

        dangerRating += item.calcedDangerRating;
        performanceRating += item.calcedPerformanceRating;
        waveDuration += item.calcedSecondsAdd;
    }

    //We check only base items for now.
    public bool CanAddItem(EndlessWaveItem item)
    {
        if (items == null)
        {
            return true;
        }

        // Only a second Base-type item is refused; every other type passes.
        if (item.itemType == EndlessWaveItemType.Base)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == EndlessWaveItemType.Base)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void Spawn()
    {

    }

    public void TopUpDifficulty(float targetDangerRating)
    {
        // An empty list would give Random.Range(0, 0) an index into nothing, so the wave is left
        // as it is.
        if (items == null || items.Count == 0)
        {
            return;
        }

        // Each pass picks one item at random. If that item's random stat is disabled, the pass
        // changes nothing and the loop simply picks again.
        while (dangerRating < targetDangerRating)
        {
            randChoice = UnityEngine.Random.Range(0, items.Count);

            // Old contribution out, change applied, new contribution in. An item at danger 5 whose
            // damage goes from 1 to 1.3 rises to 6.5, so the total gains 1.5. performanceRating is
            // left alone because it depends only on quantity.
            dangerRating -= items[randChoice].calcedDangerRating;
            waveDuration -= items[randChoice].calcedSecondsAdd;
            items[randChoice].IncreaseDangerRatingRandomly();
            dangerRating += items[randChoice].calcedDangerRating;
            waveDuration += items[randChoice].calcedSecondsAdd;
        }

    }

    public void SetupAsteroids()
    {

    }
}

[System.Serializable]
public class EndlessSpawnLocation
{
    public float radius;
    public Vector3 location;

    public EndlessSpawnLocation(Vector3 location, float radius)
    {
        this.location = location;
        this.radius = radius;
    }
}

[System.Serializable]
public class EndlessWaveBadge
{
    [Header("Item setup")]
    public string title;
    public Sprite badge;
    public float lowValue;
    public float highValue;

    public EndlessWaveBadge()
    {

    }
}
