using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ThreatWave
{
    public string name;
    // Type of Wave
    public EnemyTypes typeOfEnemy;
    // Minimum and Maximum ranges to adapt to the Threat Level
    [Range(0,1000f)]
    public float minimumThreatLevel;
    [Range(0.05f, 1000)]
    public float maximumSpawnThreatLevel;
    public bool waveEnabled = true;

    [Header("Wave Flag")]
    public bool disableWaveWhenFlagSet;
    public LevelCode levelCode;
    public string flagTag;

    // Soft cap to the number of this wave that can spawn at once - increases along with Threat Level
    [Header("Minimum and Maximum Quantities")]
    public int minimumQuantity;
    public int maximumQuantity;

    // How quickly new ships in this wave spawn when minimum threat level reached && maximum threat level reached
    [Tooltip("The longest it will take to spawn 1 new ship")]
    public float maximumSpawnTime;
    [Tooltip("The shortest it will take to spawn 1 new ship")]
    public float minimumSpawnTime;

    // How often to check for spawning new ships
    public float waveTimeMin;
    public float waveTimeMax;
    public float waveTime;
    public float waveTimer;

    // If outside of position then reposition ship towards new player focus (player entrance into new area)
    public bool setRespositionDistance;
    public float repositionDistance;

    // Records the percentage of current spawn rate for debug purposes
    public float threatPercentage;

    // Records number of current ships in a wave
    public float currentEnemies;

    // Stop waves if above the maximum threat (allows a total maximum of a wave through spawning more of other waves)
    public bool stopWavesAfterMaxThreatLevelReached;

	[Header("Wave Resources")]
	// Every time the wave spawns enemies do they give the player resources?
    public bool waveGivesReward;
	// Everytime the wave spawns this many resources are given based on threat level (increments of 10)
    public int minThreatResources;
    public int maxThreatResources;
	// Number of ships that receive split amount of resources every time the wave spawns (increments of 10)
    public int minEnemiesToSplit;
    public int maxEnemiesToSplit;

    [Header("Boss Wave values")]
    public bool isBossWave;

    [Header("Randomization")]
    // Toggle randomization true/false
    public bool RandomizeSpawns;
    // Array to give a random tint to each wave of wave type
    public Color[] unitTint;
    // Min and Max random scale of a unit of wave type
    public float minScale;
    public float maxScale;
    // Min and Max random health multiplier
    public float minHealthMultiplier;
    public float maxHealthMultiplier;
    // Orb Drops
    [Header("Orb Drops")]
    public float hullOrbChance;
    public float powerOrbChance;
    public float boostOrbChance;
    public float surgeOrbChance;
}

public class ThreatSpawn : MonoBehaviour 
{
	// Wave descriptions
    public ThreatWave[] waves;

    // Time till a new wave will spawn
    public LevelData curlevel;
    public static ThreatSpawn spawncontrol;

    public float threatBonus;
    [Header("Health Moving Average Adjustment Range")]
    public float playerHealthMAVRangeLow = 0.25f;
    public float playerHealthMAVRangeHigh = 0.10f;
    public float minimumSpawnRadius;
    public float maximumSpawnRadius;
    // Spawn distance from ship so enemies won't be within player ship at game start
    public float spawnDistanceFromBase;
    public bool blockSpawn;
    public bool waitForSlowestWave;

    public bool demoLevel;

    protected float waveTimerAddTime;

    private string readOutInfo;
    // holder to cache variable
    private ThreatWave w;

    // Start
    void Start()
    {
        if (spawncontrol == null)
        {
            spawncontrol = this;
        }

        curlevel = ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
        spawnDistanceFromBase = Mathf.Pow(spawnDistanceFromBase, 2);

        for (int i = 0; i < waves.Length; i++)
        {
            if (waves[i].disableWaveWhenFlagSet && waves[i].flagTag != string.Empty)
            {
                // get the flag information - check if it is set
                StoryFlag f = StoryController.controller.findFlagByTag(waves[i].levelCode, waves[i].flagTag);

                // flag found and is set
                if (f != null && f.set)
                {
                    // disable the wave
                    waves[i].waveEnabled = false;
                }
            }
        }
    }

    public float GetPlayerHealthMAVThreatMod()
    {
        // health moving average goes from 1 - 0 - we need to use this value to modify the threat level by
		// range-30% - +10% of original threat value.
        return CombatController.combatcontroller.playerHealthMAV * (playerHealthMAVRangeLow + playerHealthMAVRangeHigh) - playerHealthMAVRangeLow;
    }

    // Wave spawn timer update
    void calcWaveTimerAddTime()
    {
        // wave timer speed is increased when the player has lost health (0 - 1)
        waveTimerAddTime = Time.deltaTime + (Time.deltaTime * GetPlayerHealthMAVThreatMod());
    }

    // Update is called once per frame
    void Update() 
    {
        if (ShipController.control.isMainMenu)
        {
            return;
        }

        // Update the threat level
        // Playerdata is 0, to far and we need to work with float for % we times 1000f
        LevelController.levelcontroller.currentThreatLevel = (((float)curlevel.resourcesCollected + (float)ShipController.control.gameResources) / (float)curlevel.maximumResources) * 1000f + threatBonus;
        float threat = LevelController.levelcontroller.currentThreatLevel;

        bool wavewent = false;  // sets false to true if at least one wave goes - for synchronization

		// Stop spawn changes based on if player is within range of base or cached level threat level
        // This happens only when near base, no new enemies can spawn when near base AND getting further away just reset spawn timers so when they leave they don't respawn
        float spawnSpeedModify = 0f;			

        // debug output for wave info
        readOutInfo = string.Empty;

        // Debug check numer of waves waitIng in sync
        int waveReady = 0;

        // count number of wave in sync to compare to waveringin sync
        int waveCount = 0;

        // if using safe zones we need to disable enemy spawn when within one or more zones
        bool within_one_safezone = false;
        if (LevelController.levelcontroller.useSafeZones)
        {
            for (int i = 0; i < LevelController.levelcontroller.safeZones.Length; i++)
            {
                if (Vector3.Distance(SetStaticShipObject.ship.transform.position, LevelController.levelcontroller.safeZones[i].position.position) < LevelController.levelcontroller.safeZones[i].Distance)
                {
                    within_one_safezone = true;
                    break;
                }
            }
        }

        isCombat = false;
        if (!CombatController.combatcontroller.bossMode && !blockSpawn)
        {
            // time calculation
            calcWaveTimerAddTime();

            // Loops Through every wave
            for (int i = 0; i < waves.Length; i++)
            {
                // set the cached variable to the wave we are processing
                w = waves[i];

                // it is not a boss wave, boss waves are completely controlled by the story controller
                if (!w.isBossWave && w.waveEnabled)
                {
                    // record if we are in combat
                    if (w.currentEnemies > 0)
                    {
                        isCombat = true;
                    }

                    // if in base no new enemies spawn 
                    if ((SetStaticShipObject.ship.transform.position).sqrMagnitude > spawnDistanceFromBase && !within_one_safezone)
                    {
                        // no changes to spawn speed as base spawning is disabled but still need the value as player leaves base
                        spawnSpeedModify = 0f;

                        // ignores waves when player level is lower than wave value
                        if (w.minimumThreatLevel < threat)
                        {
                            if (!w.stopWavesAfterMaxThreatLevelReached || w.maximumSpawnThreatLevel >= threat)
                            {
                                // increment wave timer - always increases except at start on teh boss
                                if (!demoLevel && CombatController.combatcontroller.CanEnemyFire())
                                    w.waveTimer += waveTimerAddTime;

                                // Time between spawns reached and conditions met for spawning new ships
                                if (w.waveTimer > w.waveTime)
                                {
                                    if (waitForSlowestWave && !waveSync)
                                    {
                                        // record we are waiting for this wave - to spawn in synch with other waves
                                        waveCount++;
                                        waveReady++;
                                    }
                                    else
                                    {
                                        // debug display aniway - to show when waveSync worked or not
                                        wavewent = true;

                                        // Calculate a normalized percentage between minimum and maximum threat levels
                                        // Current threat level against minimum and maximum threat levels - so we spawn smoother and evenly on each ships threshold
                                        float threatPercentage = (threat - w.minimumThreatLevel) / (w.maximumSpawnThreatLevel - w.minimumThreatLevel);
                                        if(threatPercentage > 1f) threatPercentage = 1f;

                                        // calculate quantity based on quantity percentage difference
                                        int quantity = (int)(w.minimumQuantity + (w.maximumQuantity - w.minimumQuantity) * threatPercentage);

                                        // make sure there is space for the ships
                                        if (quantity > w.currentEnemies)
                                        {
                                            // calculate how many ships to spawn
                                            quantity -= (int)w.currentEnemies;

                                            // if less than zero set to zero -- THIS SHOULD NEVER, NEEEEEEEEEVER HAPPEN
                                            if (quantity < 0)
                                            {
                                                quantity = 0;
                                            }

                                            // ensure that qunatity doesn't get above maximum quantities
                                            // fix for round error due to floating point imprecision
                                            if (quantity > w.maximumQuantity)
                                            {
                                                quantity = w.maximumQuantity;
                                            }

                                            if (quantity != 0)
                                            {
                                                // Start waaaaarning popup
                                                GuiController.report.QueueWave(w.name, quantity);
                                            }

                                            // Calculate the split of ship that give resources
                                            int resourceSplitQuantity = 0;

                                            int resourceToSplit = 0;

                                            // calculate how many enemies we need to split with every time
                                            if (w.waveGivesReward)
                                            {
                                                // get a value of how many enemies will share the resources
                                                resourceSplitQuantity = UnityEngine.Random.Range(w.minEnemiesToSplit, w.maxEnemiesToSplit);

                                                // safe guard so we never spawn too many ships if we remove a lot of ships i.e.
												// the new wave will fill up the limited space for those types of enemies
                                                if (resourceSplitQuantity > quantity)
                                                {
                                                    resourceSplitQuantity = quantity;
                                                }

                                                // calcualte the actual resources to split
                                                resourceToSplit = (int)((w.minThreatResources + (w.maxThreatResources - w.minThreatResources) * threatPercentage) * (1f-(w.currentEnemies/quantity)));

												// easiest way to calculate: resources to split between this many ships.
                                                // basically 50 resources per enemySplit amount
                                                if (resourceSplitQuantity > 0)
                                                {
                                                    resourceToSplit /= resourceSplitQuantity;
                                                }
                                            }



                                            // Set a new respawn time based on our % of threat.
                                            float spawnTimer = w.maximumSpawnTime - (w.maximumSpawnTime - w.minimumSpawnTime) * threatPercentage;

                                            // Traverse through the pool of enemies until we get one that is inactive
                                            // Spawn new enemies until we have the amount that we need, adjusted spawn time for each spawn
                                            for (int j = 0; j < quantity; j++)
                                            {
                                                BaseEnemy spawnee = EnemyPoolController.poolControl.inactiveEnemy(w.typeOfEnemy);
                                                
                                                // POOL is not full we can spawn
                                                if (spawnee != null)
                                                {
                                                    spawnee.isSpawning = true;
                                                    
                                                    // Spawn amount of resources to split give to each of the split ship
                                                    if (resourceSplitQuantity > 0)
                                                    {
                                                        spawnee.resourcesToDrop = resourceToSplit;
                                                        resourceSplitQuantity--;
                                                    }



                                                    if (w.setRespositionDistance)
                                                    {
                                                        spawnee.despawnDistance = w.repositionDistance * w.repositionDistance;
                                                    }

                                                    if (w.RandomizeSpawns)
                                                    {
                                                        SetRandomSpecs(spawnee, w);
                                                    }
                                                    else
                                                    {
                                                        spawnee.SpawnBaseSpec();
                                                    }

                                                    // Start coroutine on the threat spawner to wait till we have the ship portal in position
                                                    StartCoroutine(SpawnEnemy(spawnSpeedModify, SetStaticShipObject.ship.transform.position + StarMaths.randomPointInsideCircleMinDistance(maximumSpawnRadius,minimumSpawnRadius), spawnee, w));
                                                    w.currentEnemies++;
                                                }

                                                // Each ship can spawn within next times-spawn - a slight stagger effect
                                                spawnSpeedModify += spawnTimer;
                                            }
                                        }

                                        // wave timer is calculated slightly randomly based in normalized threat time.
                                        w.waveTime = w.waveTimeMin + (w.waveTimeMax - w.waveTimeMin) * Mathf.Clamp(1f-threatPercentage, 0f, 1f);

                                        // Reset wave timer
                                        w.waveTimer = 0;
                                    }
                                }
                                else
                                {
                                    // If the wave timer hasn't awoken then the wave is not ready
                                    waveCount++;
                                }
                            }
                        }
                    }
                }
            }

            // Waiting for slowest wave only happens once - but if a wave was out of sync we need to wait for it to catch up
            if (!waveSync && waveCount != 0 && waveCount == waveReady)
            {
                // synchronisation complete
                waveSync = true;
            }

            if (wavewent && waveSync)
            {
                // it is no longer sync, we have one type of wave that has gone, we must wait for the rest of the waves to go
                waveSync = false;
            }

        }


        if (isCombat && !CombatController.combatcontroller.bossMode)
		{
            if (EndlessController.instance == null || !EndlessController.instance.insideEndless)
            {
                if (!AudioController.music.isCombatPlaying())
                {
                    AudioController.music.SetMusic("combat", false);
                }
            }
		}
        else if (AudioController.music.isCombatPlaying() && !CombatController.combatcontroller.bossMode)
        {
            if (EndlessController.instance == null || !EndlessController.instance.insideEndless)
            {
                AudioController.music.SetMusic("ambient", false);
            }
        }

    }

    Vector3 RandomVector3Range(Vector3 start, Vector3 end)
    {
        return new Vector3(UnityEngine.Random.Range(start.x, end.x), UnityEngine.Random.Range(start.y, end.y), UnityEngine.Random.Range(start.z, end.z));
    }

    // Request a new position from the Threat Spawner
    public Vector3 RequestNewPosition()
    {
        return SetStaticShipObject.ship.transform.position + StarMaths.randomPointInsideCircleMinDistance(maximumSpawnRadius, minimumSpawnRadius);
    }

    bool waveSync;
    int waveReady;
    int waveCount;

    // Allows for a slight delay between the post and the spawn of arriving units
    IEnumerator SpawnEnemy(float wait, Vector3 position, BaseEnemy spawnee, ThreatWave wave)
    {
        yield return new WaitForSeconds(wait);
        spawnee.Spawn(position);
			spawnee.threatWave = wave;
			spawnee.OrbChances(wave.hullOrbChance, wave.powerOrbChance, wave.boostOrbChance, wave.surgeOrbChance);
    }

    public void deductEnemy(EnemyTypes et)
    {
        // Get first wave of this enemy type
        int index = 0;
        bool found = false;

        for (int i = 0; i < waves.Length; i++)
        {
            if (waves[i].typeOfEnemy == et && waves[i].currentEnemies > 0)
            {
                index = i;
                found = true;
                break;
            }
        }

        // Only subtract if more than 0
        if (found && waves[index].currentEnemies > 0)
        {
            waves[index].currentEnemies--;
        }
    }

    void SetRandomSpecs(BaseEnemy spawnee, ThreatWave w)
    {
        spawnee.SpawnSpec(((w.unitTint.Length != 0) ? w.unitTint[(int)UnityEngine.Random.Range(0, w.unitTint.Length - 0.001f)] : Color.white), UnityEngine.Random.Range(w.minScale, w.maxScale), UnityEngine.Random.Range(w.minHealthMultiplier, w.maxHealthMultiplier));
    }

    // This Function allows us to request a special enemty that is not subject to the threat spawner
    public BaseEnemy RequestEnemy(EnemyTypes enemy, bool BossWave)
    {
        for (int i = 0; i < waves.Length; i++)
        {
            w = waves[i];
            if (w.typeOfEnemy == enemy && w.isBossWave == BossWave)
            {
                BaseEnemy spawnee = EnemyPoolController.poolControl.inactiveEnemy(w.typeOfEnemy);
                if (spawnee != null)
                {
                    if (w.RandomizeSpawns)
                    {
                        SetRandomSpecs(spawnee, w);
                    }
                    else
                    {
                        spawnee.SpawnBaseSpec();
                    }

                    return spawnee;
                    // we have sucessfully spawned an ememy
                }
            }
        }
        return null;
        // no enemy available - tell the boss to try again later
    }

    public int[] QuantitiesOfEnemies()
    {
        int[] ret = new int[Enum.GetNames(typeof(EnemyTypes)).Length];
        Array.Clear(ret, 0, ret.Length);

        foreach (ThreatWave wave in waves)
        {
            // Get enum index
            int enumIndex = (int)wave.typeOfEnemy;

            // Find out quantity of the wave type
            int quantity = wave.maximumQuantity;

            // Increment total
            ret[enumIndex] += quantity;
        }
        return ret;
    }

    public int[] CurrentQuantitiesOfEnemiesByThreat()
    {
        // relative variables from spawner
        float threat = (((float)curlevel.resourcesCollected + (float)ShipController.control.gameResources) / (float)curlevel.maximumResources) * 1000f + threatBonus;

        int[] ret = new int[Enum.GetNames(typeof(EnemyTypes)).Length];
        Array.Clear(ret, 0, ret.Length);

        foreach (ThreatWave wave in waves)
        {
            // Calculate normalized threat level
            float threatPercentage = (threat - wave.minimumThreatLevel) / (wave.maximumSpawnThreatLevel - wave.minimumThreatLevel);
            if (threatPercentage > 1f) threatPercentage = 1f;

            // calculate quantity based on percentage
            int quantity = (int)(wave.minimumQuantity + (wave.maximumQuantity - wave.minimumQuantity) * threatPercentage);

            if (wave.isBossWave)
            {
                quantity = 0;
            }

            // Get enum index
            int enumIndex = (int)wave.typeOfEnemy;

            // Increment
            ret[enumIndex] += quantity;
        }
        return ret;
    }

    private bool isCombat;
    public bool InCombat()
    {
        return isCombat;
    }

    internal void CleanUp()
    {
        foreach (ThreatWave wave in waves)
        {
            wave.currentEnemies = 0;
        }

    }
}
