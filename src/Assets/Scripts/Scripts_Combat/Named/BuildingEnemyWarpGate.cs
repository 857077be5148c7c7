/*
 * Runs a warp gate building whose health is the sum over its BuildingSection parts, spawning
 * enemies from a dock on a random timer and assistance waves as its health falls. Start either
 * waits for a story flag or starts production at once, caches the building material and resolves
 * the death effects. Each Update recomputes health, drives the slider and a material overlay, runs
 * the death sequence at zero health, starts production when the enable flag turns on, and, while
 * the ship is within DistanceToPlayer, spawns dock enemies and threat-scaled assistance. Dock
 * spawns go through SpawnEnemyInDock, which plays sound and particles before the enemy appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingEnemyWarpGate : MonoBehaviour
{
    public bool HasEnableFlagSet;
    public string EnableOnFlagSet;
    private StoryFlag enableflag;
    public bool enableFlagOnDeath;
    public string setOndeathFlag;
    private StoryFlag deathFlag;
    private bool startProduction;
    private Transform transformcache;
    public BuildingSection[] sections;

    [Header("Spawn When")]
    public float DistanceToPlayer;
    private float currentThreatTime;
    [Header("Ramp up Waves")]
    public float underThreatTime = 20;
    public bool IsBossWave = true;

    [Header("Enemy Details")]
    public EnemyTypes enemyType;
    /// <summary>
    /// Delays only the spawn made at the moment the enable flag turns on.
    /// </summary>
    public float firstSpawnWaitTime;
    public float minimumSpawnTime;
    public float maximumSpawnTime;
    /// <summary>
    /// Accumulates only while the ship is in range. Once it passes currentSpawnTime, an enemy
    /// spawns and a new interval is drawn between minimumSpawnTime and maximumSpawnTime.
    /// </summary>
    float spawnTimer;
    float currentSpawnTime;
    public ParticleSystem spawningParticle;
    public AudioSource spawningSound;
    public float spawnDelay;
    public float particleDelay;
    public Transform spawnPosition;

    [Header("Assistance!")]
    public WarpGateAssistance[] assistance;
    public float minimumSpawnDistance;
    public float maximumSpawnDistance;

    [Header("Look and feel")]
    public GameObject building;
    protected Material buildingMat;

    [Header("Explode Me")]
    public GameObject[] DisableOnDeathStart;
    public string[] deathEffects;
    private List<EffectsItem> deatheffectslist;
    public float MaxKaboomTime;
    public float timeBetweenEffectMin;
    public float timeBetweenEffectMax;
    public string finalKaboomString;
    EffectsItem finalKaboomE;
    public Vector3 structureBounds;
    public FracturedObject exploder;
    public GameObject exploderGo;

    public float explosionForce = 800f;
    public float explosionForceInitial = 800f;
    public float torqueForce = 500f;
    public float torqueForceInitial = 50f;

    private string gateName;
    private ObjectiveSlider healthBar;
    private float percentage;
    bool dead;
    float totalHealth;
    float currentHealth;
    float threat;
    float wtime;
    BaseEnemy spawnee;


    [System.Serializable]
    public struct WarpGateAssistance
    {
        public float percentageHealth;
        public float spawnTime;
        [HideInInspector]
        public float timer;
        public EnemyTypes enemyType;
        public bool bossWave;
        public int quantity;
        public float timeBetweenSpawn;
    }

    void Start ()
    {
        // The gate waits for a flag only when both the flag name and HasEnableFlagSet are given.
        // Otherwise production starts here and no slider is claimed, which is why returning the
        // slider on death is guarded.
        if (EnableOnFlagSet != string.Empty && HasEnableFlagSet)
        {
            enableflag = StoryController.controller.findFlagByTag(EnableOnFlagSet);
        }
        else
        {
            startProduction = true;
        }
        if(enableFlagOnDeath)
        {
            deathFlag = StoryController.controller.findFlagByTag(setOndeathFlag);
        }
        transformcache = transform;

        currentSpawnTime = Random.Range(minimumSpawnTime, maximumSpawnTime);
        if (building)
        {
            buildingMat = building.GetComponent<MeshRenderer>().material;
            buildingMat.SetFloat("_OverlayStrength", 0f);
        }

        deatheffectslist = new List<EffectsItem>();
        for (int i = 0; i < deathEffects.Length; i++)
        {
            deatheffectslist.Add(EffectsController.effectscontroller.GetParticleByID(deathEffects[i]));
        }
        finalKaboomE = EffectsController.effectscontroller.GetParticleByID(finalKaboomString);
    }
	
	void Update ()
    {
        // Both totals are rebuilt every frame from the sections. Example: two sections with
        // startHealth 500 each, at 250 and 0, give a fraction of 0.25.
        totalHealth = 0;
        currentHealth = 0;
        for (int i = 0; i < sections.Length; i++)
        {
            totalHealth += sections[i].startHealth;
            currentHealth += sections[i].health;
        }
        percentage = (currentHealth / totalHealth);
        if (healthBar != null)
        {
            healthBar.objectiveSlider.value = percentage;
        }

        if (buildingMat)
        {
            // The overlay grows as health falls; a fraction of 0.25 gives a strength of 0.75.
            buildingMat.SetFloat("_OverlayStrength", 1f-percentage);
        }

        // The first frame at zero starts the blast and the effect coroutine; the final explosion
        // waits until ExploderizeIt has spent MaxKaboomTime.
        if (currentHealth <= 0)
        {
            if (!dead)
            {
                if (exploder)
                {
                    exploder.Explode(transform.position, explosionForceInitial, 20, false, false, true, false, torqueForceInitial, null);
                }

                if (DisableOnDeathStart.Length > 0)
                {
                    foreach (GameObject item in DisableOnDeathStart)
                    {
                        item.SetActive(false);
                    }
                }

                StartCoroutine(ExploderizeIt());
            }
            dead = true;
            if (MaxKaboomTime <= 0)
            {
                if (deathFlag != null)
                {
                    deathFlag.set = true;
                }
                finalKaboomE.Emit(transform.position, transform.forward, 1, true);

                if (healthBar != null)
                {
                    GuiController.report.ReturnObjectiveSlider(healthBar);
                }

                if (exploder)
                {
                    exploder.Explode(transform.position, explosionForce, 100, false, false, true, false, torqueForce, null);
                }


                gameObject.SetActive(false);
            }
        }

        // Fires once, when the enable flag turns on. The first dock spawn is delayed by
        // firstSpawnWaitTime, and a slider is claimed and named with the localized gate string.
        if (enableflag != null && !startProduction && !dead && enableflag.set)
        {
            startProduction = true;
            spawnee = ThreatSpawn.spawncontrol.RequestEnemy(enemyType, IsBossWave);
            if (spawnee != null)
            {
                spawnee.isSpawning = true;
                Invoke("PlaySpawnParticle", particleDelay + firstSpawnWaitTime);
                StartCoroutine(SpawnEnemyInDock(spawnDelay, spawnPosition.position, spawnee, spawnPosition.forward, firstSpawnWaitTime));
            }
            healthBar = GuiController.report.GetFreeObjectiveSlider();
            gateName = I2.Loc.ScriptLocalization.LevelStrings.Level6WarpGate;
            healthBar.text.text = gateName;
        }

        if (startProduction && Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformcache.position) < DistanceToPlayer && !dead && !StoryController.controller.BusyWithStory())
        {
            if (currentThreatTime < underThreatTime)
            {
                currentThreatTime += Time.deltaTime;
            }
            // Example: underThreatTime 20 and 5 s in range give a threat of 0.25, so a wave with
            // quantity 8 spawns 2 enemies.
            threat = Mathf.Clamp(currentThreatTime / underThreatTime, 0.0f, 1.0f);

            for (int i = 0; i < assistance.Length; i++)
            {
                wtime = 0;
                if (assistance[i].percentageHealth > (percentage))
                {
                    assistance[i].timer += Time.deltaTime;
                    if (assistance[i].timer > assistance[i].spawnTime)
                    {
                        int quantity = (int)(assistance[i].quantity * threat);
                        for (int j = 0; j < quantity; j++)
                        {
                            spawnee = ThreatSpawn.spawncontrol.RequestEnemy(assistance[i].enemyType, assistance[i].bossWave);
                            if (spawnee != null)
                            {
                                spawnee.isSpawning = true;
                                StartCoroutine(SpawnEnemy(wtime, transformcache.position + StarMaths.randomPointInsideCircleMinDistance(maximumSpawnDistance, minimumSpawnDistance), spawnee));
                            }
                            wtime += assistance[i].timeBetweenSpawn;
                        }
                        assistance[i].timer = 0;
                    }
                }
            }

            // Dock spawns use the full quantity, one enemy per interval, and are not scaled by
            // threat.
            spawnTimer += Time.deltaTime;
            if (spawnTimer > currentSpawnTime)
            {
                spawnee = ThreatSpawn.spawncontrol.RequestEnemy(enemyType, IsBossWave);
                if (spawnee != null)
                {
                    spawnee.isSpawning = true;
                    StartCoroutine(SpawnEnemyInDock(spawnDelay, spawnPosition.position, spawnee, spawnPosition.forward, 0));
                }
                spawnTimer = 0;
                currentSpawnTime = Random.Range(minimumSpawnTime, maximumSpawnTime);
            }
        }
        else
        {
            if (currentThreatTime > 0)
            {
                currentThreatTime -= Time.deltaTime;
            }
            if (currentThreatTime < 0)
            {
                currentThreatTime = 0;
            }
            // Leaving range also cancels pending PlaySpawnParticle invocations on this behaviour.
            CancelInvoke();
        }
    }

    void PlaySpawnParticle()
    {
        spawningParticle.Play();
    }

    IEnumerator SpawnEnemy(float wait, Vector3 position, BaseEnemy spawnee)
    {
        yield return new WaitForSeconds(wait);
        spawnee.Spawn(position);
        spawnee.threatWave = null;
    }
    /// <summary>
    /// Example: startWait 2, particleDelay 0.5 and wait 1 play the sound at 2 s, the particles at
    /// 2.5 s and spawn the enemy facing the dock's forward at 3 s.
    /// </summary>
    IEnumerator SpawnEnemyInDock(float wait, Vector3 position, BaseEnemy spawnee, Vector3 forward, float startWait)
    {
        if (startWait > 0)
        {
            yield return new WaitForSeconds(startWait);
        }
        spawningSound.Play();
        Invoke("PlaySpawnParticle", particleDelay);
        yield return new WaitForSeconds(wait);
        spawnee.Spawn(position);
        spawnee.threatWave = null;
        spawnee.transform.forward = forward;
    }

    /// <summary>
    /// Same effect loop as the asteroid's: each drawn interval is spent before its effect, and
    /// Update finishes the death once MaxKaboomTime reaches zero.
    /// </summary>
    IEnumerator ExploderizeIt()
    {
        while (MaxKaboomTime > 0)
        {
            float tim = Random.Range(timeBetweenEffectMin, timeBetweenEffectMax);
            MaxKaboomTime -= tim;
            yield return new WaitForSeconds(tim);
            deatheffectslist[Random.Range(0, deatheffectslist.Count)].Emit(transform.position + -(structureBounds / 2) + StarMaths.RandomPointInsideBoxBounds(structureBounds), transform.forward, 1, true);
        }
    }
}
