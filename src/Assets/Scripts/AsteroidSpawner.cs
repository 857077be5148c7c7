/*
 * Plans and spawns the level's asteroids and scrap caches from LevelController settings and the
 * saved LevelData. GatherInfo sorts the level's prefabs into normal, rare and scrap arrays. It
 * then fills spawnList with one Mineable per slot, at positions kept minSpawnDistance apart and
 * clear of the level's spawn blockers. BuildMineables instantiates that list, sets health,
 * resources, scale and tint, places icons and rescans the A* graph. Start runs the two in that
 * order, and RespawnAsteroidSet clears the list first. GenerateAsteroids plans and spawns in a
 * single pass, with no rare prefabs and no blocker zones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One planned spawn, written by GatherInfo and read by BuildMineables: its kind flags, its prefab
/// and its pose.
/// </summary>
public class Mineable {
    public bool easyRoid;
    public bool rareRoid;
    public bool scrapCache;
    public GameObject prefab;
    public Vector3 spawnLocation = Vector3.zero;
    /// <summary>
    /// The initializer draws a random rotation whenever a Mineable is constructed; GatherInfo
    /// overwrites it for every entry it creates.
    /// </summary>
    public Quaternion spawnRotation = UnityEngine.Random.rotation;

}

public class AsteroidSpawner : MonoBehaviour {
    LevelController lc;
	public bool blockAsteroidSpawnWhenFinished;
    LevelAsteroid[] mineables;
    GameObject[] roidPrefab;
    GameObject[] scrapPrefab;
    GameObject[] rarePrefab;
    LevelData curlevel;
    int totalMineables;
    int easyRoids;
    int rareRoids;
    List<Mineable> spawnList = new List<Mineable>();
    bool blockSpawns;
    public float minSpawnDistance = 0.8f;
    public bool GenerateAsteroidsForThisLevel = true;

    /// <summary>
    /// Static handle set by the first spawner to run Start; later instances leave it pointing at
    /// the first one.
    /// </summary>
    public static AsteroidSpawner ass;
    Vector3 point;

    // Use this for initialization
    void Start() {
        if (ass == null) {
            ass = this;
        }
        // blockSpawns only stops BuildMineables from instantiating; GatherInfo still fills
        // spawnList, and the pathfinding scan still runs.
        if (blockAsteroidSpawnWhenFinished) {
			LevelData levelData = ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
			if (levelData.finishedLevel) {
				blockSpawns = true;
			}
		}
        GatherInfo();
        BuildMineables();
    }

    public void GatherInfo() {
        lc = LevelController.levelcontroller;
        mineables = LevelController.levelcontroller.asteroids;
        curlevel = ShipController.control.FindLevelDataByTag(lc.levelTag);
        // Slot indices below maxAsteroids become asteroids and the rest become scrap caches; for
        // example, 5 asteroids and 2 caches give slots 0 to 4 and 5 to 6.
        totalMineables = lc.maxAsteroids + lc.maxScrapCaches;
        if (curlevel != null) {
            // Easy asteroids are only requested when saved level data exists, which also
            // guarantees curlevel is non-null wherever easyAsteroidDistance is read below.
            easyRoids = curlevel.easyAsteroids;
        } else {
            easyRoids = 0;
        }
        rareRoids = lc.rareSpawns;
        // assign roid prefabs to an array
        int normalSize = 0;
        int scrapSize = 0;
        int rareSize = 0;
        // The first pass counts each kind so the three arrays can be sized exactly. The scrap flag
        // is tested before the rare flag, so an entry marked as both is counted as scrap.
        for (int i = 0; i < mineables.Length; i++) {
            if (mineables[i].isScrapRoid) {
                scrapSize++;
            } else if (mineables[i].isRare) {
                rareSize++;
            } else {
                normalSize++;
            }
        }
        roidPrefab = new GameObject[normalSize];
        rarePrefab = new GameObject[rareSize];
        scrapPrefab = new GameObject[scrapSize];
        int normalIndex = 0;
        int scrapIndex = 0;
        int rareIndex = 0;
        for (int i = 0; i < mineables.Length; i++) {
            if (mineables[i].isScrapRoid) {
                scrapPrefab[scrapIndex] = mineables[i].asteroidPrefab;
                scrapIndex++;
            } else if (mineables[i].isRare) {
                rarePrefab[rareIndex] = mineables[i].asteroidPrefab;
                rareIndex++;
            } else {
                roidPrefab[normalIndex] = mineables[i].asteroidPrefab;
                normalIndex++;
            }
        }
        List<Vector3> spawnPositions = new List<Vector3>();

        bool validSpawn;
        bool easySpawn;
        bool rareSpawn;

        Vector3 pos = Vector3.zero;

        // start the roid construction scheme
        for (int i = 0; i < totalMineables; i++) {
            rareSpawn = easySpawn = validSpawn = false;
            if (easyRoids > 0) {
                // Positions are redrawn until one passes CheckAsteroidBlockZones, so this loop
                // ends only when a free spot is found.
                while (!validSpawn) {
                    pos = StarMaths.randomPointInsideCircleMinDistance(UnityEngine.Random.Range(0f, 2f), curlevel.easyAsteroidDistance);
                    validSpawn = CheckAsteroidBlockZones(spawnPositions, pos);
                }
                easyRoids--;
                easySpawn = true;
            } else {
                while (!validSpawn) {
                    // Non-easy positions are drawn with the spread between the level's minimum and
                    // maximum spawn distances, offset by the minimum.
                    pos = StarMaths.randomPointInsideCircleMinDistance(lc.maximumSpawnDistance - lc.minimumSpawnDistance, lc.minimumSpawnDistance);
                    validSpawn = CheckAsteroidBlockZones(spawnPositions, pos);
				}
                if (rareRoids > 0) {
                    rareRoids--;
                    rareSpawn = true;
                }
            }
            // Recording the accepted position makes every later slot keep its distance from this
            // one.
            spawnPositions.Add(pos);
            // set roid to rare if conditions are right
            Mineable tempMine = new Mineable();
            tempMine.easyRoid = easySpawn;
            tempMine.rareRoid = rareSpawn;
            tempMine.spawnLocation = pos;
            tempMine.spawnRotation = UnityEngine.Random.rotation;
            // make asteroid or scrapcache
            if (i < lc.maxAsteroids) {
                tempMine.scrapCache = false;
                // When the level has no rare prefabs, a normal prefab is used, but rareRoid stays
                // true, so BuildMineables still applies the rare stats and tint.
                if (tempMine.rareRoid && rarePrefab.Length > 0) {
                    // Random.Range with int arguments excludes the upper bound, so the index runs
                    // from 0 to Length - 1.
                    tempMine.prefab = rarePrefab[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0, rarePrefab.Length)))];
                } else {
                    tempMine.prefab = roidPrefab[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0, roidPrefab.Length)))];
                }
                // Asteroid prefabs choose between a random rotation and the prefab's own rotation;
                // scrap caches keep the random rotation set above.
                if (tempMine.prefab.GetComponent<Asteroid>().startRandomRotation) {
                    tempMine.spawnRotation = UnityEngine.Random.rotation;
                } else {
                    tempMine.spawnRotation = tempMine.prefab.GetComponent<Transform>().localRotation;
                }
            } else {
                tempMine.prefab = scrapPrefab[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0, scrapPrefab.Length)))];
                tempMine.scrapCache = true;
            }
            spawnList.Add(tempMine);
		}
    }

    /// <summary>
    /// Rejects a position closer than minSpawnDistance to any already accepted position, or inside
    /// any spawn blocker's Distance around that blocker's transform.
    /// </summary>
    bool CheckAsteroidBlockZones(List<Vector3> spawnPositions, Vector3 position) {
        
        for (int j = 0; j < spawnPositions.Count; j++) {
            if ((spawnPositions[j]-position).magnitude < minSpawnDistance) {
                return false;
            }
        }
        for (int j = 0; j < LevelController.levelcontroller.asteroidSpawnBlockers.Length; j++) {
            point = LevelController.levelcontroller.asteroidSpawnBlockers[j].position.position;
            if ((point-position).magnitude < LevelController.levelcontroller.asteroidSpawnBlockers[j].Distance) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Turns spawnList into scene objects. Only each asteroid's first icon value is replaced by a
    /// placed instance.
    /// </summary>
    public void BuildMineables() {
        if (!blockSpawns) {
            // start the roid construction scheme
            for (int i = 0; i < spawnList.Count; i++) {
                float minimumDistance, maximumDistance;
                GameObject newMineableObject = Instantiate(spawnList[i].prefab, spawnList[i].spawnLocation, spawnList[i].spawnRotation);
                Asteroid newMineable = newMineableObject.GetComponent<Asteroid>();
                // Rare stats are drawn from the level's rare ranges and do not depend on distance
                // from the centre.
                if (spawnList[i].rareRoid) {
                    newMineable.health = UnityEngine.Random.Range(lc.rareMinHealth, lc.rareMaxhealth);
                    newMineable.resourceQuantity = Convert.ToInt32(UnityEngine.Random.Range(lc.rareMinResources, lc.rareMaxResources));
                    float scaler = UnityEngine.Random.Range(lc.rareMinScale, lc.rareMaxScale);
                    newMineable.transform.localScale = new Vector3(scaler, scaler, scaler);

                    // set colour
                    if (newMineable.usePropBlocks) {
                        MaterialPropertyBlock prop = new MaterialPropertyBlock();
                        Renderer r = newMineable.lavaEffect.GetComponent<MeshRenderer>();
                        r.GetPropertyBlock(prop);
                        prop.SetColor("_EmissiveColour", lc.rareTintColours[UnityEngine.Random.Range(0, lc.rareTintColours.Length)]);
                        r.SetPropertyBlock(prop);
                    } else {
                        Material lavaMat = newMineable.lavaEffect.GetComponent<MeshRenderer>().material;
                        // The float range stops 0.01 short of Length, so the floored index stays
                        // between 0 and Length - 1.
                        lavaMat.SetColor("_EmissiveColour", lc.rareTintColours[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0.0f, lc.rareTintColours.Length - 0.01f)))]);
                    }
                } else {
                    Vector3 dist = newMineable.transform.position;
                    // Example: min 10, max 50 and a spawn 30 from the origin give (30 - 10) / 50 =
                    // 0.4. The divisor is the maximum distance, so a spawn at 50 gives 0.8, not 1.
                    float curDist = ((dist.magnitude) - lc.minimumSpawnDistance) / lc.maximumSpawnDistance;
                    // minimumDistance holds the clamped resource multiplier; with multipliers 1
                    // and 3 and curDist 0.4, it is clamp(1 + 3 × 0.4 = 2.2, 1, 3) = 2.2.
                    minimumDistance = Mathf.Clamp(lc.minimumDistanceResourceMultiplier + lc.maximumDistanceResourceMultiplier * curDist, lc.minimumDistanceResourceMultiplier, lc.maximumDistanceResourceMultiplier);
                    newMineable.health = lc.minimumHealth + lc.maximumHealth * curDist;
                    if (spawnList[i].scrapCache) {
                        newMineable.resourceQuantity = Convert.ToInt32(lc.resourcePerScrapCache * minimumDistance);
					} else {
                        newMineable.resourceQuantity = Convert.ToInt32(lc.resourcePerAsteroid * minimumDistance);
                    }
                    // One random scale multiplies health and resources, and resizes asteroids;
                    // scrap caches keep their prefab size.
                    float lilScale = UnityEngine.Random.Range(lc.minAsteroidScale, lc.maxAsteroidScale);
                    newMineable.health *= lilScale;
                    // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                    // one, rather than truncating.
                    newMineable.resourceQuantity = Convert.ToInt32(newMineable.resourceQuantity * lilScale);
                    if (!spawnList[i].scrapCache) {
                        newMineable.transform.localScale = new Vector3(lilScale, lilScale, lilScale);
                    }
                    if (spawnList[i].easyRoid) {
                        newMineable.isEasyAsteroid = true;
                    }
                }
                // add selection ring
                if (newMineable.icon != null) {
                    if (!newMineable.RotateObject) {
                        newMineable.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }
                    GameObject icon = Instantiate(newMineable.icon);
                    icon.transform.position = newMineableObject.transform.position;
					newMineable.icon = icon;
				}
            }
        }
        // Rescans the active A* pathfinding graph, so that the newly spawned objects are taken
        // into account.
        AstarPath.active.Scan();
    }

    /// <summary>
    /// Clearing first keeps a second planning pass from appending to the old list; objects spawned
    /// by earlier passes are not removed here.
    /// </summary>
    public void RespawnAsteroidSet() {
        spawnList.Clear();
        GatherInfo();
        BuildMineables();
    }

    /// <summary>
    /// Plans and instantiates in one loop using the same health, resource and scale formulas. It
    /// uses only normal and scrap prefabs, checks spacing only against earlier positions and
    /// ignores blockSpawns.
    /// </summary>
    public void GenerateAsteroids() {
        // get the level controller handle
        LevelController lc = LevelController.levelcontroller;

        // grab the asteroids attached to this level
        LevelAsteroid[] mineables = LevelController.levelcontroller.asteroids;

        // assign roid prefabs to an array
        int normalSize = 0;
        int scrapSize = 0;
        for (int i = 0; i < mineables.Length; i++) {
            if (mineables[i].isScrapRoid) {
                scrapSize++;
            } else {
                normalSize++;
            }
        }
        GameObject[] roidPrefab = new GameObject[normalSize];
        GameObject[] scrapPrefab = new GameObject[scrapSize];
        int normalIndex = 0;
        int scrapIndex = 0;
        for (int i = 0; i < mineables.Length; i++) {
            if (mineables[i].isScrapRoid) {
                scrapPrefab[scrapIndex] = mineables[i].asteroidPrefab;
                scrapIndex++;
            } else {
                roidPrefab[normalIndex] = mineables[i].asteroidPrefab;
                normalIndex++;
            }
        }

        // see if there is a saved world and what should be in it
        LevelData curlevel = ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
        // set the required easy asteroids and random generation
        int easyRoids = 0;
        if (curlevel != null) {
            easyRoids = curlevel.easyAsteroids;
        }

        // init spawn values
        FracturedObject tempFrac;
        Vector3 pos = Vector3.zero;
        bool easySpawn = false;
        float minimumDistance, maximumDistance;
        int rareRoids = LevelController.levelcontroller.rareSpawns;
        bool rareSpawn;
        bool validSpawn = false;

        List<Vector3> spawnPositions = new List<Vector3>();
        // start the roid construction scheme
        for (int i = 0; i < LevelController.levelcontroller.maxAsteroids + LevelController.levelcontroller.maxScrapCaches; i++) {

            // init
            validSpawn = false;
            easySpawn = false;
            rareSpawn = false;
            bool scrapCache = false;

            // Make Easy Roids first time around
            if (easyRoids > 0) {
                // Easy positions are redrawn until they are at least minSpawnDistance from every
                // earlier position; spawn blockers are not consulted here.
                while (!validSpawn) {
                    pos = StarMaths.randomPointInsideCircleMinDistance(UnityEngine.Random.Range(0f, 2f), curlevel.easyAsteroidDistance);
                    validSpawn = true;
                    foreach (Vector3 position in spawnPositions) {
                        if ((position - pos).magnitude < minSpawnDistance) {
                            validSpawn = false;
                            break;
                        }
                    }
                }
                easyRoids--;
                easySpawn = true;
            } else {
                // make normal random roids
                pos = StarMaths.randomPointInsideCircleMinDistance(lc.maximumSpawnDistance - lc.minimumSpawnDistance, lc.minimumSpawnDistance);
                validSpawn = true;
                foreach (Vector3 position in spawnPositions) {
                    if ((position - pos).magnitude < minSpawnDistance) {
                        validSpawn = false;
                        break;
                    }
                }

                // set roid to rare if conditions are right
                if (rareRoids > 0) {
                    rareRoids--;
                    rareSpawn = true;
                }
            }
            spawnPositions.Add(pos);

            // make asteroid or scrapcache
            GameObject go;
            if (i < LevelController.levelcontroller.maxAsteroids) {
                // go with normal asteroids
                go = (GameObject)Instantiate(roidPrefab[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0, roidPrefab.Length)))], pos, UnityEngine.Random.rotation);
            } else {
                // go scrapcache
                go = (GameObject)Instantiate(scrapPrefab[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0, scrapPrefab.Length)))], pos, UnityEngine.Random.rotation);
                scrapCache = true;
            }

            Asteroid roid = go.GetComponent<Asteroid>();
            // init for easy roids - initial version
            if (!rareSpawn) {
                Vector3 dist = roid.transform.position;
                float curDist = ((dist.magnitude) - lc.minimumSpawnDistance) / lc.maximumSpawnDistance;
                minimumDistance = Mathf.Clamp(lc.minimumDistanceResourceMultiplier + lc.maximumDistanceResourceMultiplier * curDist, lc.minimumDistanceResourceMultiplier, lc.maximumDistanceResourceMultiplier);
                roid.health = lc.minimumHealth + lc.maximumHealth * curDist;
                if (scrapCache) {
                    roid.resourceQuantity = Convert.ToInt32(lc.resourcePerScrapCache * minimumDistance);
                } else {
                    roid.resourceQuantity = Convert.ToInt32(lc.resourcePerAsteroid * minimumDistance);
                }

                // make it small and superquick
                float lilScale = UnityEngine.Random.Range(LevelController.levelcontroller.minAsteroidScale, LevelController.levelcontroller.maxAsteroidScale);
                roid.health *= lilScale;
                roid.resourceQuantity = Convert.ToInt32(roid.resourceQuantity * lilScale);
                if (!scrapCache) {
                    roid.transform.localScale = new Vector3(lilScale, lilScale, lilScale);
                }
                if (easySpawn) {
                    roid.isEasyAsteroid = true;
                }
            } else {
                roid.health = UnityEngine.Random.Range(LevelController.levelcontroller.rareMinHealth, LevelController.levelcontroller.rareMaxhealth);
                roid.resourceQuantity = Convert.ToInt32(UnityEngine.Random.Range(LevelController.levelcontroller.rareMinResources, LevelController.levelcontroller.rareMaxResources));
                float scaler = UnityEngine.Random.Range(LevelController.levelcontroller.rareMinScale, LevelController.levelcontroller.rareMaxScale);
                roid.transform.localScale = new Vector3(scaler, scaler, scaler);

                // set colour
                if (roid.usePropBlocks) {
                    MaterialPropertyBlock prop = new MaterialPropertyBlock();
                    Renderer r = roid.lavaEffect.GetComponent<MeshRenderer>();
                    r.GetPropertyBlock(prop);
                    prop.SetColor("_EmissiveColour", lc.rareTintColours[UnityEngine.Random.Range(0, lc.rareTintColours.Length)]);
                    r.SetPropertyBlock(prop);
                } else {
                    Material lavaMat = roid.lavaEffect.GetComponent<MeshRenderer>().material;
                    lavaMat.SetColor("_EmissiveColour", LevelController.levelcontroller.rareTintColours[Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(0.0f, LevelController.levelcontroller.rareTintColours.Length - 0.01f)))]);
                }
            }
            tempFrac = go.GetComponent<FracturedObject>();
            // add selection ring
            if (roid.icon != null) {
                if (!roid.RotateObject) {
                    roid.transform.rotation = Quaternion.Euler(Vector3.zero);
                }
                GameObject icon = (GameObject)Instantiate(roid.icon);
                icon.transform.position = go.transform.position;
                roid.icon = icon;
            }
        }
        AstarPath.active.Scan();
    }
}
