/*
 * Tracks a multi-section asteroid's combined health as a fraction of its starting total and drives
 * story flags, layers, spawns and a death sequence from that fraction every frame. Start resolves
 * the flags and effects and sums the sections' health. Update recomputes the fraction, feeds the
 * objective slider, sets flags at thresholds, toggles damage effects and, while the ship is near,
 * spawns assistance waves scaled by a threat ramp. Death starts at PercentageOfHealthToDieAt:
 * ExploderizeIt plays random effects while spending MaxKaboomTime, and once that reaches zero
 * Update sets the death flag, fires the final explosion and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class BuildingEnemyAsteroid : MonoBehaviour
{
    public string SliderNameTag;
    public string SetFlagAtPercentageHealthString;
    private StoryFlag SetFlagAtPercentageHealth;
    public float flagSethealthPercentage = 0.8f;
    public bool enableFlagOnDeath;
    public string setOndeathFlag;
    private StoryFlag deathFlag;

    /// <summary>
    /// Fraction of total health at or below which the death sequence begins; 0.15 means 15 percent.
    /// </summary>
    public float PercentageOfHealthToDieAt = 0.15f;
    public float distanceToActivateFlag = 1f;
    private Transform transformcache;
    public Asteroid[] Asteroidsections;

    [Header("Asteroid Parked")]
    public Transform finalPosition;
    public string AsteroidParkedFlagString;
    public Collider graphUpdateCollider;

    private StoryFlag AsteroidParkedFlag;
    private bool asteroidParked;

    [Header("Spawn When")]
    public float DistanceToPlayer;
    /// <summary>
    /// Grows while the ship is within DistanceToPlayer and shrinks otherwise; divided by
    /// underThreatTime it gives the threat factor from 0 to 1.
    /// </summary>
    private float currentThreatTime;
    [Header("Ramp up Waves")]
    public float underThreatTime = 20;

    [Header("Final Asteroid Section")]
    public string FinalSectionStoryFlagString;
    private StoryFlag FinalSectionStoryFlag;

    [Header("Combat Phase Start")]
    public string AsteroidCombatPhaseFlagString;
    private StoryFlag AsteroidCombatPhaseFlag;
    public Asteroid finalSection;
    public int AsteroidLayer;

    [Header("Speed up Mining")]
    public float speedUpActivationHealth;
    public string AsteroidSpeedUpMiningFlagString;
    private StoryFlag AsteroidSpeedUpMiningFlag;

    public float explosionForce = 800f;
    public float explosionForceInitial = 800f;


    public ItemHealthManager.DamageEffect[] damageEffects;

    [Header("Assistance!")]
    public WarpGateAssistance[] assistance;
    public float minimumSpawnDistance;
    public float maximumSpawnDistance;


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

    private string gateName;
    private ObjectiveSlider healthBar;
    private bool startProduction;
    private float percentage;
    bool dead;
    /// <summary>
    /// Summed once in Start from the sections' health at that moment; after that it changes only
    /// through the speed-up step.
    /// </summary>
    float totalHealth;
    float currentHealth;
    float threat;
    float wtime;
    BaseEnemy spawnee;


    /// <summary>
    /// One assistance wave. While the health fraction is below percentageHealth its timer runs, and
    /// each time the timer passes spawnTime, up to quantity enemies of enemyType are requested and
    /// staggered by timeBetweenSpawn.
    /// </summary>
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

    void Start()
    {
        if(enableFlagOnDeath)
        {
            deathFlag = StoryController.controller.findFlagByTag(setOndeathFlag);
        }
        transformcache = transform;
        deatheffectslist = new List<EffectsItem>();
        for (int i = 0; i < deathEffects.Length; i++)
        {
            deatheffectslist.Add(EffectsController.effectscontroller.GetParticleByID(deathEffects[i]));
        }
        finalKaboomE = EffectsController.effectscontroller.GetParticleByID(finalKaboomString);
        for (int i = 0; i < Asteroidsections.Length; i++)
        {
            if (Asteroidsections[i] != null)
            {
                // Null sections are skipped here and in Update, so they add nothing to either
                // total.
                totalHealth += Asteroidsections[i].health;
            }
        }
        SetFlagAtPercentageHealth = StoryController.controller.findFlagByTag(SetFlagAtPercentageHealthString);
        FinalSectionStoryFlag = StoryController.controller.findFlagByTag(FinalSectionStoryFlagString);
        AsteroidCombatPhaseFlag = StoryController.controller.findFlagByTag(AsteroidCombatPhaseFlagString);
        AsteroidSpeedUpMiningFlag = StoryController.controller.findFlagByTag(AsteroidSpeedUpMiningFlagString);
        AsteroidParkedFlag = StoryController.controller.findFlagByTag(AsteroidParkedFlagString);
    }
    void Update()
    {
        currentHealth = 0f;
        for (int i = 0; i < Asteroidsections.Length; i++)
        {
            if (Asteroidsections[i] != null)
            {
                currentHealth += Asteroidsections[i].health;
            }
        }
        // Example: sections starting at 600 and 400 give a total of 1000; at 300 and 400 the
        // fraction is 0.7.
        percentage = (currentHealth / totalHealth);
        if (healthBar != null)
        {
            healthBar.objectiveSlider.value = percentage;
        }

        // Runs once. When the asteroid comes within distanceToActivateFlag of finalPosition, every
        // section except finalSection moves to AsteroidLayer, and setting the parked flag stops
        // the check.
        if(!AsteroidParkedFlag.set && Vector3.Distance(finalPosition.position,transformcache.position) < distanceToActivateFlag)
        {
            for (int i = 0; i < Asteroidsections.Length; i++)
            {
                if(Asteroidsections[i] != finalSection)
                {
                    Asteroidsections[i].gameObject.layer = AsteroidLayer;
                }
            }
            AsteroidParkedFlag.set = true;
        }
        // The first drop below flagSethealthPercentage (0.8 by default) enables assistance waves
        // and claims an objective slider. The slider is named from the localized SliderNameTag, or
        // "Asteroid" when the tag is null.
        if(!SetFlagAtPercentageHealth.set && percentage < flagSethealthPercentage)
        {
            SetFlagAtPercentageHealth.set = true;
            startProduction = true;
            if (healthBar == null)
            {
                healthBar = GuiController.report.GetFreeObjectiveSlider();
                if(SliderNameTag != null)
                {
                    gateName = I2.Loc.ScriptLocalization.Get(SliderNameTag);
                }
                else
                {
                    gateName = "Asteroid";
                }
                healthBar.text.text = gateName;
            }
        }
        // Set once the summed health has fallen to the final section's own health.
        if(!FinalSectionStoryFlag.set && currentHealth <= finalSection.health)
        {
            FinalSectionStoryFlag.set = true;
        }
        // Repeats every frame until the combat phase flag is set by something else.
        if(!AsteroidCombatPhaseFlag.set && FinalSectionStoryFlag.set)
        {
            finalSection.gameObject.layer = AsteroidLayer;
        }
        // Runs once. It divides the final section's current and starting health by ten, and
        // totalHealth by ten as well, so the fraction is measured against the smaller total from
        // the next frame on.
        if (!AsteroidSpeedUpMiningFlag.set && percentage < speedUpActivationHealth)
        {
            AsteroidSpeedUpMiningFlag.set = true;
            finalSection.health = finalSection.health / 10;
            finalSection.startHealth = finalSection.startHealth / 10;
            totalHealth = totalHealth / 10;
        }

        // The initial blast, disabling objects and the effect coroutine happen only on the first
        // frame at or below the threshold; dead then blocks further spawning.
        if (percentage <= PercentageOfHealthToDieAt)
        {
            if (!dead)
            {
                if (exploder )
                {
                    exploder.Explode(transform.position, explosionForceInitial, 20, false, false,true,false,0,null);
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
            // ExploderizeIt spends MaxKaboomTime, so this branch runs on the first frame after
            // that reaches zero, or at once if it starts at zero or less.
            if (MaxKaboomTime <= 0)
            {
                if (deathFlag != null)
                {
                    deathFlag.set = true;
                }
                finalKaboomE.Emit(transform.position, transform.forward, 1, true);

                GuiController.report.ReturnObjectiveSlider(healthBar);

                if (exploder )
                {
                    exploder.Explode(transform.position, explosionForce, 100, false, false, true, false, 0, null);
                }

                // Deactivating the object also stops every coroutine running on this behaviour,
                // including pending spawns and effects.
                gameObject.SetActive(false);
            }        
        }

        // Thresholds are in percent. An effect at 50 turns on when the fraction is 0.4 (40 <= 50)
        // and turns off again if the fraction rises above 0.5.
        for (int i = 0; i < damageEffects.Length; i++)
        {
            if (!damageEffects[i].effect.activeSelf && damageEffects[i].activateAtHealthPercent >= (percentage * 100))
            {
                ActivateEffect(damageEffects[i]);
            }
            else if (damageEffects[i].effect.activeSelf && damageEffects[i].activateAtHealthPercent < (percentage * 100))
            {
                DeactivateEffect(damageEffects[i]);
            }
        }

        // Waves run only after production has started, while the ship is within DistanceToPlayer,
        // the asteroid is alive and no story sequence is busy.
        if (startProduction && Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformcache.position) < DistanceToPlayer && !dead && !StoryController.controller.BusyWithStory())
        {
            if (currentThreatTime < underThreatTime)
            {
                currentThreatTime += Time.deltaTime;
            }
            // Example: underThreatTime 20 and 10 s in range give a threat of 0.5.
            threat = Mathf.Clamp(currentThreatTime / underThreatTime, 0.0f, 1.0f);

            for (int i = 0; i < assistance.Length; i++)
            {
                // Reset for each wave, so every wave staggers its spawns from zero.
                wtime = 0;
                if (assistance[i].percentageHealth > (percentage))
                {
                    assistance[i].timer += Time.deltaTime;
                    if (assistance[i].timer > assistance[i].spawnTime)
                    {
                        // Truncated: a quantity of 5 at threat 0.5 gives 2.5, so 2 enemies spawn.
                        // At zero threat none spawn, but the timer still resets.
                        int quantity = (int)(assistance[i].quantity * threat);
                        for (int j = 0; j < quantity; j++)
                        {
                            spawnee = ThreatSpawn.spawncontrol.RequestEnemy(assistance[i].enemyType, assistance[i].bossWave);
                            if (spawnee != null)
                            {
                                spawnee.isSpawning = true;
                                // Each enemy appears at a random point in the ring between
                                // minimumSpawnDistance and maximumSpawnDistance around the
                                // asteroid.
                                StartCoroutine(SpawnEnemy(wtime, transformcache.position + StarMaths.randomPointInsideCircleMinDistance(maximumSpawnDistance, minimumSpawnDistance), spawnee));
                            }
                            wtime += assistance[i].timeBetweenSpawn;
                        }
                        assistance[i].timer = 0;
                    }
                }
            }
        }
        else
        {
            // Out of range the ramp decays at the same rate it grew and is clamped at zero.
            if (currentThreatTime > 0)
            {
                currentThreatTime -= Time.deltaTime;
            }
            if (currentThreatTime < 0)
            {
                currentThreatTime = 0;
            }
            CancelInvoke();
        }
    }
    private void ActivateEffect(ItemHealthManager.DamageEffect effect)
    {
        effect.effect.SetActive(true);
    }
    private void DeactivateEffect(ItemHealthManager.DamageEffect effect)
    {
        effect.effect.SetActive(false);
    }

    /// <summary>
    /// Marks A* graph nodes inside graphUpdateCollider's bounds as unwalkable.
    /// </summary>
    private void UpdatePathFinding()
    {
        GraphUpdateObject guo = new GraphUpdateObject(graphUpdateCollider.bounds);
        guo.modifyWalkability = true;
        guo.setWalkability = false;
        AstarPath.active.UpdateGraphs(guo);
    }

    IEnumerator SpawnEnemy(float wait, Vector3 position, BaseEnemy spawnee)
    {
        yield return new WaitForSeconds(wait);
        // Flattens the spawn point onto the y = 0 plane before the enemy appears.
        position.y = 0;
        spawnee.Spawn(position);
        spawnee.threatWave = null;
    }
    IEnumerator SpawnEnemyInDock(float wait, Vector3 position, BaseEnemy spawnee, Vector3 forward)
    {
        yield return new WaitForSeconds(wait);

        spawnee.Spawn(position);
        spawnee.threatWave = null;
        spawnee.transform.forward = forward;
    }
    /// <summary>
    /// Each step draws an interval between timeBetweenEffectMin and timeBetweenEffectMax and
    /// subtracts it before waiting, then emits a random death effect inside structureBounds around
    /// the object. Example: MaxKaboomTime 3 with 1 s intervals emits at 1 s and 2 s; the third draw
    /// reaches zero, so Update deactivates the object before that wait ends.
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
