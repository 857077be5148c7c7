/*
 * Describes one entry of an endless wave: what to spawn, how many, and with what damage, health
 * and speed multipliers. It both scores and spawns that entry. The Calc methods turn multipliers
 * and quantity into the danger, performance and duration numbers that EndlessWave sums. The
 * Increase/Decrease methods step one multiplier and recompute danger and duration. StartSpawn
 * clears any earlier spawn, then places pooled enemies or Resources prefabs at free points from
 * EndlessController, registering each used point. IsDead and GetRemainingEnemies later poll the
 * tracked enemies and health managers to see what is left.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class EndlessWaveItem
{
    [Header("Item setup")]
    public string title;
    public bool debugSpawn;
    public EndlessWaveItemType itemType;
    public GameObject prefab;
    public string prefabName;
    public EnemyTypes enemyType;
    public float requiredDangerRating;
    public float spawnDelay;

    public bool finishedSpawn;
    public bool spawnStarted;
    public bool dead;
    public bool dirtyGUI;

    public float rarity = 1;
    public bool canIncreaseQuantity = true;
    public bool canUseDamageMulti = true;
    public bool canUseHealthMulti = true;
    public bool canUseSpeedMulti = true;
    /// <summary>
    /// Scaled by the Calc methods. Danger is base times all three multipliers times quantity, and
    /// performance is base times quantity.
    /// </summary>
    public float baseDangerRating = 5;
    public float basePerformanceRating = 5;
    public float baseSecondsAdd = 30;

    /// <summary>
    /// Reduce methods subtract 0.1 only while the value is above its minimum, so a multiplier can
    /// end up to 0.1 under it: 0.1 drops to about 0.
    /// </summary>
    public float minDamageMulti = 0.05f;
    public float minHealthMulti = 0.05f;
    public float minSpeedMulti = 0.4f;
    /// <summary>
    /// IncreaseSpeedMulti adds 0.3 only while below this, so speed can reach up to 0.3 over it,
    /// e.g. 2.4 becomes 2.7.
    /// </summary>
    public float maxSpeedMulti = 2.5f;

    /// <summary>
    /// Passed through OrbChances to spawned BaseEnemy objects only, not to IHM types.
    /// </summary>
    public float orbHullChance = 0.03f;
    public float orbPowerChance = 0.05f;
    public float orbBoostChance = 0.05f;
    public float orbSurgeChance = 0.02f;

    [Header("Calced values")]
    public float calcedDangerRating;
    public float calcedSecondsAdd;
    public float calcedPerformanceRating;
    /// <summary>
    /// Spawn point for a Base, and the clump centre for the other types when canClump is set.
    /// </summary>
    public Vector3 calcedSpawnLocation;

    [Header("Spawning setup")]
    public bool canClump = true;
    /// <summary>
    /// Radius registered with EndlessController for each used point. Clumped units are also spread
    /// by itemRadius times quantity.
    /// </summary>
    public float itemRadius = 1;
    public float spawnMinDistance = 40;
    public float spawnMaxDistance = 100;

    [Header("Auto values")]
    public int quantity = 1;
    public float spawnDuration = 1;
    public float damageMultiplier = 1;
    public float healthMultiplier = 1;
    public float speedMultiplier = 1;

    public List<BaseEnemy> baseEnemies = new List<BaseEnemy>();
    public List<ItemHealthManager> ihms = new List<ItemHealthManager>();
    public List<GameObject> spawnedObjects = new List<GameObject>();

    /// <summary>
    /// During StartSpawn this counts spawn attempts up to quantity. Afterwards IsDead overwrites it
    /// with the number still alive.
    /// </summary>
    public int enemiesRemaining = 1;


    private Vector3 spawnLocation;
    private float randFloat;
    private float multiCache;
    private BaseEnemy spawnee;
    private int enemiesRemainingCache;
    private GameObject spawnedItem;
    /// <summary>
    /// The same list instance is returned by every GetRemainingEnemies call, and its contents are
    /// replaced each time.
    /// </summary>
    private List<GameObject> remainingEnemies = new List<GameObject>();

    public void StartSpawn()
    {
        spawnStarted = true;
        dead = false;


        // Anything still tracked from an earlier spawn is torn down first: pooled enemies are
        // quietly despawned and instantiated objects destroyed. The lists are then cleared, so
        // IsDead never counts stale entries.
        for (int i = 0; i < baseEnemies.Count; i++)
        {
            if (baseEnemies[i] != null)
            {
                baseEnemies[i].QuietDespawn();
            }
        }
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            if (spawnedObjects[i] != null)
            {
                MonoBehaviour.Destroy(spawnedObjects[i]);
            }
        }

        baseEnemies.Clear();
        ihms.Clear();
        spawnedObjects.Clear();
        // Reset so the while loops below count from 0 up to quantity.
        enemiesRemaining = 0;


        Debug.Log("Spawning an item, " + title);
        switch (itemType)
        {
            case EndlessWaveItemType.Base:
                //Pick a calced location for this.
                calcedSpawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);

                //Spawn the base
                prefab = (GameObject)UnityEngine.Resources.Load("Endless/Bases/" + prefabName, typeof(GameObject));
                // The Base prefab comes from Resources under Endless/Bases, and the field is set
                // back to null afterwards, so no loaded asset is kept between spawns.
                if (prefab != null)
                {
                    spawnedItem = GameObject.Instantiate(prefab, calcedSpawnLocation, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up));
                }
                prefab = null;
                spawnedObjects.Add(spawnedItem);

                //Set multipliers
                if (spawnedItem.GetComponent<EndlessBase>() != null)
                {
                    spawnedItem.GetComponent<EndlessBase>().SetMultipliers(damageMultiplier, healthMultiplier);

                    ihms.AddRange(spawnedItem.GetComponent<EndlessBase>().GetIHMs());
                    // A Base is counted by its health managers. A base reporting 4 of them starts
                    // with 4 remaining and is dead only when all 4 are.
                    enemiesRemaining = ihms.Count;
                }

                //Mark that our spawn locations needs updating, so we don't spawn anything around here
                EndlessController.instance.AddLocationIntoSpawnedLocationList(calcedSpawnLocation, itemRadius);
                break;
            // Plain enemies are taken from the enemy pool rather than instantiated.
            case EndlessWaveItemType.BaseEnemy:
                //Pick a calced location for this.
                if (canClump)
                {
                    calcedSpawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);

                    //Mark that our spawn locations needs updating, so we don't spawn anything around here
                    EndlessController.instance.AddLocationIntoSpawnedLocationList(calcedSpawnLocation, itemRadius);
                }


                // The counter rises even when the pool returns null, so fewer than quantity
                // enemies may be tracked. IsDead counts only the tracked ones.
                while (enemiesRemaining < quantity)
                {
                    //Mark that we can spawn a bunch of these enemies around this location, so they can be clumped together.
                    if (canClump)
                    {
                        // The circle grows with quantity: itemRadius 2 and quantity 5 pass 10 and
                        // 2.
                        spawnLocation = calcedSpawnLocation + StarMaths.randomPointInsideCircleMinDistance(itemRadius * quantity, itemRadius);
                    }
                    else
                    {
                        // Without clumping, every unit gets and registers its own free point, so
                        // units do not overlap one another.
                        spawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);


                        //Mark that our spawn locations needs updating, so we don't spawn anything around here. For each pawn we add a new layered radius then so they don't stack on eachother.
                        EndlessController.instance.AddLocationIntoSpawnedLocationList(spawnLocation, itemRadius);
                    }


                    // Null means the pool had nothing of this type, and the step is skipped.
                    spawnee = EnemyPoolController.poolControl.inactiveEnemy(enemyType, false);
                    if (spawnee != null)
                    {
                        //Set it to spawn with a buff so it flies fast.
                        spawnee.isSpawning = true;
                        // Pooled enemies from a wave drop no resources and get a despawn distance
                        // of 25000.
                        spawnee.resourcesToDrop = 0;
                        spawnee.despawnDistance = 25000;


                        spawnee.Spawn(spawnLocation);
                        spawnee.SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
                        spawnee.OrbChances(orbHullChance, orbPowerChance, orbBoostChance, orbSurgeChance);
                        baseEnemies.Add(spawnee);
                    }


                    enemiesRemaining++;
                }
                break;
            // Both IHM types share this path and load from Endless/IHMBased.
            case EndlessWaveItemType.IHMEnemy:
            case EndlessWaveItemType.IHMBuilding:



                //Pick a calced location for this.
                if (canClump)
                {
                    calcedSpawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);

                    //Mark that our spawn locations needs updating, so we don't spawn anything around here
                    EndlessController.instance.AddLocationIntoSpawnedLocationList(calcedSpawnLocation, itemRadius);
                }


                while (enemiesRemaining < quantity)
                {
                    //Mark that we can spawn a bunch of these enemies around this location, so they can be clumped together.
                    if (canClump)
                    {
                        spawnLocation = calcedSpawnLocation + StarMaths.randomPointInsideCircleMinDistance(itemRadius * quantity, itemRadius);
                    }
                    else
                    {
                        spawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);


                        //Mark that our spawn locations needs updating, so we don't spawn anything around here. For each pawn we add a new layered radius then so they don't stack on eachother.
                        EndlessController.instance.AddLocationIntoSpawnedLocationList(spawnLocation, itemRadius);
                    }


                    prefab = Resources.Load("Endless/IHMBased/" + prefabName) as GameObject;
                    if (prefab != null)
                    {
                        spawnedItem = GameObject.Instantiate(prefab, spawnLocation, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up));
                    }

                    prefab = null;

                    // The position is set again and the y-axis rotation re-randomised after
                    // instantiation.
                    spawnedItem.transform.position = spawnLocation;
                    spawnedItem.transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up);
                    spawnedObjects.Add(spawnedItem);

                    //Set multipliers
                    if (spawnedItem.GetComponent<ItemHealthManager>() != null)
                    {
                        spawnedItem.GetComponent<ItemHealthManager>().SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
                        spawnedItem.GetComponent<ItemHealthManager>().SetPlayerTarget();

                        ihms.Add(spawnedItem.GetComponent<ItemHealthManager>());
                    }

                    enemiesRemaining++;
                }
                break;
            // Bosses load from Endless/BossEnemies and are tracked through their BaseEnemy. They
            // are not added to spawnedObjects, so a respawn reaches them only through
            // QuietDespawn.
            case EndlessWaveItemType.BossEnemy:
                //Pick a calced location for this.
                if (canClump)
                {
                    calcedSpawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);

                    //Mark that our spawn locations needs updating, so we don't spawn anything around here
                    EndlessController.instance.AddLocationIntoSpawnedLocationList(calcedSpawnLocation, itemRadius);
                }


                while (enemiesRemaining < quantity)
                {
                    //Mark that we can spawn a bunch of these enemies around this location, so they can be clumped together.
                    if (canClump)
                    {
                        spawnLocation = calcedSpawnLocation + StarMaths.randomPointInsideCircleMinDistance(itemRadius * quantity, itemRadius);
                    }
                    else
                    {
                        spawnLocation = GetNewSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);


                        //Mark that our spawn locations needs updating, so we don't spawn anything around here. For each pawn we add a new layered radius then so they don't stack on eachother.
                        EndlessController.instance.AddLocationIntoSpawnedLocationList(spawnLocation, itemRadius);
                    }


                    prefab = Resources.Load("Endless/BossEnemies/" + prefabName) as GameObject;
                    if (prefab != null)
                    {
                        spawnedItem = GameObject.Instantiate(prefab, spawnLocation, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up));
                    }

                    prefab = null;

                    spawnedItem.transform.position = spawnLocation;
                    spawnedItem.transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up);

                    //Set multipliers
                    if (spawnedItem.GetComponent<BaseEnemy>() != null)
                    {
                        baseEnemies.Add(spawnedItem.GetComponent<BaseEnemy>());
                        spawnedItem.GetComponent<BaseEnemy>().SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
                        spawnedItem.GetComponent<BaseEnemy>().despawnDistance = 25000;
                        spawnedItem.GetComponent<BaseEnemy>().OrbChances(orbHullChance, orbPowerChance, orbBoostChance, orbSurgeChance);
                    }

                    enemiesRemaining++;
                }
                break;
        }

        // dirtyGUI is raised here and whenever IsDead sees the count change; nothing in this class
        // clears it.
        finishedSpawn = true;
        dirtyGUI = true;
    }

    /// <summary>
    /// Vector3.zero is taken as failure. Each retry widens the maximum by 10, so 100 becomes 110,
    /// then 120, and so on, until a non-zero point comes back.
    /// </summary>
    private Vector3 GetNewSpawnLocation(float spawnMinDistance, float spawnMaxDistance, float itemRadius)
    {
        Vector3 spawnPos = EndlessController.instance.GetFreeSpawnLocation(spawnMinDistance, spawnMaxDistance, itemRadius);

        //If it failed the first time, keep increasing the max distance just slightly until we find a spawn position
        int wideningatempts = 1;
        while (spawnPos == Vector3.zero)
        {
            spawnPos = EndlessController.instance.GetFreeSpawnLocation(spawnMinDistance, spawnMaxDistance + (10 * wideningatempts), itemRadius);
            wideningatempts++;
        }

        return spawnPos;
    }

    /// <summary>
    /// Once dead is set it stays true until StartSpawn clears it. Otherwise living tracked entries
    /// are recounted, and null or destroyed entries count as dead.
    /// </summary>
    public bool IsDead()
    {
        if (dead == true)
        {
            return true;
        }
        enemiesRemainingCache = 0;

        for (int i = 0; i < baseEnemies.Count; i++)
        {
            if (baseEnemies[i] != null && !baseEnemies[i].IsDead())
            {
                enemiesRemainingCache++;
            }
        }

        for (int i = 0; i < ihms.Count; i++)
        {
            if (ihms[i] != null && !ihms[i].dead)
            {
                enemiesRemainingCache++;
            }
        }

        // The GUI is marked dirty only when the living count actually changed since the last poll.
        if (enemiesRemainingCache != enemiesRemaining)
        {
            dirtyGUI = true;
        }
        enemiesRemaining = enemiesRemainingCache;

        if (enemiesRemaining == 0)
        {
            dead = true;
        }

        return dead;
    }

    /// <summary>
    /// Uses the same living filter as IsDead but returns the game objects.
    /// </summary>
    public List<GameObject> GetRemainingEnemies()
    {
        remainingEnemies.Clear();
        for (int i = 0; i < baseEnemies.Count; i++)
        {
            if (baseEnemies[i] != null && !baseEnemies[i].IsDead())
            {
                remainingEnemies.Add(baseEnemies[i].gameObject);
            }
        }

        for (int i = 0; i < ihms.Count; i++)
        {
            if (ihms[i] != null && !ihms[i].dead)
            {
                remainingEnemies.Add(ihms[i].gameObject);
            }
        }

        return remainingEnemies;
    }

    public void CalcDangerRating()
    {
        // Danger for base 5, multipliers 1.3, 1 and 1, and quantity 3 is 5 × 1.3 × 3 = 19.5.
        multiCache = 1 * damageMultiplier * healthMultiplier * speedMultiplier;
        calcedDangerRating = baseDangerRating * multiCache * quantity;
    }
    public void CalcPerformanceRating()
    {
        // Multipliers do not enter this: base 5 with quantity 3 gives 15.
        calcedPerformanceRating = basePerformanceRating * quantity;
    }

    public void CalcSecondsAdd()
    {
        // The health factor is 1 + log10(h) above 1 and (1 + h) / 2 at or below it. Both meet at 1
        // when h is 1; h = 10 gives 2 and h = 0.5 gives 0.75.
        if (healthMultiplier > 1)
        {
            multiCache = 1 + Mathf.Log(healthMultiplier, 10);
        }
        else
        {
            multiCache = healthMultiplier + ((1 - healthMultiplier) / 2);
        }

        // The quantity factor is L + L³ with L = log base 3.8 of quantity, clamped to 1..100.
        // Quantities 1 and 2 give 1, 3 gives about 1.38, and 14.44 gives 10. Base 30 at health 1,
        // quantity 1 and timeMulti 1 makes 30 seconds. EndlessController.instance must exist when
        // this runs.
        calcedSecondsAdd = baseSecondsAdd * multiCache * Mathf.Clamp(Mathf.Log(quantity, 3.8f) + Mathf.Pow(Mathf.Log(quantity, 3.8f), 3), 1, 100) * EndlessController.instance.timeMulti;
    }

    /// <summary>
    /// Each step lowers by 0.1 but raises by 0.3, and every step recomputes danger and seconds.
    /// Speed changes affect only danger, since seconds read health alone.
    /// </summary>
    public void ReduceDamageMulti()
    {
        if (damageMultiplier > minDamageMulti)
        {
            damageMultiplier -= 0.1f;
        }

        CalcDangerRating();
        CalcSecondsAdd();
    }

    public void IncreaseDamageMulti()
    {
        damageMultiplier += 0.3f;

        CalcDangerRating();
        CalcSecondsAdd();
    }

    public void ReduceHealthMulti()
    {
        if (healthMultiplier > minHealthMulti)
        {
            healthMultiplier -= 0.1f;
        }

        CalcDangerRating();
        CalcSecondsAdd();
    }

    public void IncreaseHealthMulti()
    {
        healthMultiplier += 0.3f;

        CalcDangerRating();
        CalcSecondsAdd();
    }

    public void ReduceSpeedMulti()
    {
        if (speedMultiplier > minSpeedMulti)
        {
            speedMultiplier -= 0.1f;
        }

        CalcDangerRating();
        CalcSecondsAdd();
    }

    public void IncreaseSpeedMulti()
    {
        if (speedMultiplier < maxSpeedMulti)
        {
            speedMultiplier += 0.3f;
        }

        CalcDangerRating();
        CalcSecondsAdd();
    }

    /// <summary>
    /// Thirds of 0..1 choose damage, health or speed. A disabled choice returns false without
    /// trying the others. True means a Reduce ran, even if the value was already at its minimum.
    /// </summary>
    public bool DecreaseDangerRatingRandomly()
    {
        randFloat = UnityEngine.Random.Range(0f, 1f);

        if (randFloat < 0.33f)
        {
            if (canUseDamageMulti)
            {
                ReduceDamageMulti();
                return true;
            }
        }
        else if (randFloat < 0.66f)
        {
            if (canUseHealthMulti)
            {
                ReduceHealthMulti();
                return true;
            }
        }
        else
        {
            if (canUseSpeedMulti)
            {
                ReduceSpeedMulti();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same thirds as the decrease. It returns true even when speed is at its cap and
    /// nothing was added.
    /// </summary>
    public bool IncreaseDangerRatingRandomly()
    {
        randFloat = UnityEngine.Random.Range(0f, 1f);

        if (randFloat < 0.33f)
        {
            if (canUseDamageMulti)
            {
                IncreaseDamageMulti();
                return true;
            }
        }
        else if (randFloat < 0.66f)
        {
            if (canUseHealthMulti)
            {
                IncreaseHealthMulti();
                return true;
            }
        }
        else
        {
            if (canUseSpeedMulti)
            {
                IncreaseSpeedMulti();
                return true;
            }
        }

        return false;
    }
}
