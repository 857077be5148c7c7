/*
 * Builds an enemy pool once, on the first Update. It reads per-type maximum counts from
 * ThreatSpawn, loads each prefab from Resources under Enemy/ plus the EnemyTypes name, and
 * preloads instances into PoolManager. inactiveEnemy then hands out pooled enemies. It counts each
 * instance up to the maximum and, past that, leaves creation to the caller's flag. inactiveEnemy
 * must not run before that first Update has filled the arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPoolController : MonoBehaviour
{
	public static EnemyPoolController poolControl;
	int[] maxQuantities;
	int[] curQuantities;

	bool done = false;

	Dictionary<EnemyTypes, GameObject> enemyPrefabs;

	EnemyTypesComparer dicComparer;

	BaseEnemy selected;

	GameObject reten;

	// Use this for initialization
	void Start ()
	{
		if (poolControl == null)
			poolControl = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!done)
		{
			maxQuantities = ThreatSpawn.spawncontrol.QuantitiesOfEnemies();
			curQuantities = (int[])maxQuantities.Clone();

			int[] preloadedQuantities = ThreatSpawn.spawncontrol.CurrentQuantitiesOfEnemiesByThreat();

			// Set up a custom int dictionary comparer to help speed up the dictionary
			dicComparer = new EnemyTypesComparer();

			enemyPrefabs = new Dictionary<EnemyTypes, GameObject>(dicComparer);

			for (int i = 0; i < curQuantities.Length; i++)
			{
				// The clone only copies the array's length; counts start at zero and are filled
				// only for types whose prefab loads.
				curQuantities[i] = 0;
			}

			GameObject go = null;
			int val = 0; 

			for (int i = 0; i < maxQuantities.Length; i++)
			{
				// The prefab name comes from the enum value i, so ThreatSpawn's arrays must be
				// ordered by EnemyTypes numeric values.
				go = (GameObject)Resources.Load("Enemy/" + Enum.GetName(typeof(EnemyTypes), i), typeof(GameObject));
				if (go != null)
				{
					// Set the quantities to be preloaded correctly to increases optimisation
					// at the start of the level
					val = preloadedQuantities[i];
					
					// A small preload is raised to 10 when the type may need more than 10; preload
					// 4 with max 25 becomes 10, but preload 4 with max 8 stays 4.
					if (val < 10 && maxQuantities[i] > 10)
					{
						val = 10;
					}

					PoolManager.instance.AddPreloadObject(go, val);
					curQuantities[i] = val;
					enemyPrefabs.Add((EnemyTypes)i, go);
				}
			}

			done = true;
		}
	}

	public BaseEnemy inactiveEnemy(EnemyTypes eType, bool create = false)
	{
		int index = (int)eType;
		// Below the maximum, the pool is always allowed to create an instance and the count goes
		// up; e.g. with max 5, the first five requests beyond the preload may create new
		// instances.
		if (curQuantities[index] < maxQuantities[index])
		{
			reten = PoolManager.instance.Get(enemyPrefabs[eType], true);
			curQuantities[index]++;
		}
		else
		{
			reten = PoolManager.instance.Get(enemyPrefabs[eType], create);
		}
		

		if (reten != null)
		{
			return reten.GetComponent<BaseEnemy>();
		}

		return null;
	}
}

/// <summary>
/// Compares and hashes EnemyTypes by their underlying int value.
/// </summary>
public class EnemyTypesComparer : IEqualityComparer<EnemyTypes>
{
	public bool Equals(EnemyTypes x, EnemyTypes y)
	{
		return x == y;
	}

	public int GetHashCode(EnemyTypes x)
	{
		return (int)x;
	}
}
