/*
 * Runs a staged gantry that builds one rocket per stage. Each stage waits for its start flag,
 * takes resources until that stage's requirement is passed, and runs a timed production. It then
 * flies that stage's rocket along shared waypoints. Parallel arrays indexed by currentStage hold
 * the flags, requirements, times and rockets, so each must cover every stage endFlags has. Start
 * resumes at the first stage whose finished flag is unset. Update moves on once that flag is set,
 * which this class only reads.
 */
using UnityEngine;
using DG.Tweening;

public class RocketGantryRocketPods : MonoBehaviour, IResourceTransfer {

    private enum GantryState { Inactive, NeedsPower, NeedsResources, Producing, Finished, CompletelyFinished }

    public MeshRenderer gantryMeshRenderer;
    int gantryEmitID;
    Material gantryMaterial;

    GantryState state;

    /// <summary>
    /// After Start this indexes the per-stage arrays, or equals endFlags.Length once every stage is
    /// done.
    /// </summary>
    int currentStage = -1; //current stage set below while resolving initial state
    [Header("Story Stuff")]
    [Header("Resource Station")]
    public string[] stageStartFlagStrings;
    StoryFlag[] startFlags;
    public string[] productionStartFlagStrings;
    StoryFlag[] productionStartFlags;
    public string[] productionFinishedFlagStrings;
    StoryFlag[] productionFinishedFlags;
    public string[] stageFinishedFlagStrings;
    StoryFlag[] endFlags;

    public ParticleSystem resourceSupplyParticles;
    int resourcePlayFrames;
    ObjectiveSlider resourceObjective;
    public GameObject resourcePad;
    public int[] ResourcesRequiredPerStage;
    int resourcesCollected;

    [Header("Producing Rocket")]
    ObjectiveSlider productionObjective;
    public float productionDelay;
    public ParticleSystem productionParticles;
    public AnimationCurve productionLightingAnimation;
    public float[] produceRocketTimePerStage;
    private float produceRocketTimer;
    public AudioSource productionSound;
    public ParticleSystem productionFinishedParticles;


    [Header("Finished")]
    public Transform[] rocketMovePositions;

    public GameObject[] rocketPerStage;
    Resource rocketScript;

    [Header("Arrows and Movement Markers")]
    public GameObject movementMarker;
    public GameObject arrowTarget;

    Transform transformCache;

    void Start()
    {

        // Gives this renderer its own material instance, so brightness changes stay on this
        // gantry.
        gantryMaterial = gantryMeshRenderer.material;
        gantryEmitID = Shader.PropertyToID("_Brightness");

        startFlags = new StoryFlag[stageStartFlagStrings.Length];
        productionStartFlags = new StoryFlag[productionStartFlagStrings.Length];
        productionFinishedFlags = new StoryFlag[productionFinishedFlagStrings.Length];
        endFlags = new StoryFlag[stageFinishedFlagStrings.Length];
        for (int i = 0; i < stageStartFlagStrings.Length; i++)
        {
            startFlags[i] = StoryController.controller.findFlagByTag(stageStartFlagStrings[i]);
        }
        for (int i = 0; i < productionStartFlagStrings.Length; i++)
        {
            productionStartFlags[i] = StoryController.controller.findFlagByTag(productionStartFlagStrings[i]);
        }
        for (int i = 0; i < productionFinishedFlagStrings.Length; i++)
        {
            productionFinishedFlags[i] = StoryController.controller.findFlagByTag(productionFinishedFlagStrings[i]);
        }
        for (int i = 0; i < stageFinishedFlagStrings.Length; i++)
        {
            endFlags[i] = StoryController.controller.findFlagByTag(stageFinishedFlagStrings[i]);
        }

        // The first unset finished flag marks the current stage: with flags reading set, unset,
        // unset, the stage is 1.
        for (int i = 0; i < endFlags.Length; i++) //work out current stage
        {
            if (!endFlags[i].set)
            {
                currentStage = i;
                break;
            }
        }
        // If every finished flag is set, the stage points one past the last and the gantry starts
        // Finished. Otherwise an already-set start flag resumes directly at NeedsResources, with
        // resourcesCollected back at zero.
        if (currentStage == -1)
        {
            currentStage = endFlags.Length;
            state = GantryState.Finished;
        }
        else if (startFlags[currentStage].set)
        {
            state = GantryState.NeedsResources;
        }
        else
        {
            state = GantryState.Inactive;
        }

        StateResolver();

        transformCache = transform;


    }



    /// <summary>
    /// Applies a state's side effects on entry only. movementMarker marks the pad while resources
    /// are wanted, and arrowTarget shows while producing and when finished. Both are optional and
    /// null-checked.
    /// </summary>
    void StateResolver()
    {
        switch (state)
        {
            case GantryState.Inactive:
                if (resourcePad.activeInHierarchy) { resourcePad.SetActive(false); }
                gantryMaterial.SetFloat(gantryEmitID, 1.0f);
                if (movementMarker != null) { movementMarker.SetActive(false); }
                if (arrowTarget != null) { arrowTarget.SetActive(false); }
                break;

            case GantryState.NeedsResources:
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (resourceObjective == null)
                {
                    resourceObjective = GuiController.report.GetFreeObjectiveSlider();
                    if (resourceObjective != null)
                    {
                        resourceObjective.text.text = I2.Loc.ScriptLocalization.LevelStrings.Level7GantryRessources;
                    }
                }
                if (movementMarker != null) { movementMarker.SetActive(true); }
                if (arrowTarget != null) { arrowTarget.SetActive(false); }
                break;

            case GantryState.Producing:
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (resourceObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(resourceObjective);
                    resourceObjective = null;
                }
                if (resourceSupplyParticles != null)
                {
                    resourceSupplyParticles.Stop();
                }
                if (productionObjective == null)
                {
                    productionObjective = GuiController.report.GetFreeObjectiveSlider();
                    if (productionObjective != null)
                    {
                        productionObjective.text.text = I2.Loc.ScriptLocalization.LevelStrings.Level7GantryProduction;
                        productionObjective.objectiveSlider.value = 0;
                    }
                }
                if (movementMarker != null) { movementMarker.SetActive(false); }
                if (arrowTarget != null) { arrowTarget.SetActive(true); }
                // Resets the production timer, so each stage measures its own
                // produceRocketTimePerStage from zero.
                produceRocketTimer = 0;
                break;

            case GantryState.Finished:
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (resourceSupplyParticles != null)
                {
                    resourceSupplyParticles.Stop();
                }
                if (resourceObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(resourceObjective);
                    resourceObjective = null;
                }
                if (productionObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(productionObjective);
                    productionObjective = null;
                }
                gantryMaterial.SetFloat(gantryEmitID, 1.0f);
                if (movementMarker != null) { movementMarker.SetActive(false); }
                if (arrowTarget != null) { arrowTarget.SetActive(true); }
                break;
        }
    }



    void Update()
    {
        CheckSupplyParticles();
        if (state == GantryState.Inactive)
        {
            // Waits for the current stage's start flag before wanting resources.
            if (startFlags[currentStage].set)
            {
                state = GantryState.NeedsResources;
                StateResolver();
            }
        }
        else if (state == GantryState.NeedsResources)
        {
            if (resourceObjective != null)
            {
                // The float cast avoids integer division, so 300 of 1200 shows as 0.25.
                resourceObjective.objectiveSlider.value = (float)resourcesCollected / ResourcesRequiredPerStage[currentStage];
            }
            // Strictly greater, so the total must pass the requirement. AcceptResources adds each
            // accepted amount whole, which lets the total overshoot.
            if (resourcesCollected > ResourcesRequiredPerStage[currentStage])
            {
                state = GantryState.Producing;
                productionStartFlags[currentStage].set = true;
                StateResolver();
            }
        }
        else if (state == GantryState.Producing)
        {
            while (productionDelay > 0)
            {
                productionDelay -= Time.deltaTime;
            }
            if (productionDelay <= 0)
            {
                produceRocketTimer += Time.deltaTime;
                productionObjective.objectiveSlider.value = produceRocketTimer / produceRocketTimePerStage[currentStage];
                // The lighting curve repeats once per second of production time; at 1.4 seconds it
                // is sampled at 0.4.
                float lightingAnimation = produceRocketTimer % 1;
                gantryMaterial.SetFloat(gantryEmitID, productionLightingAnimation.Evaluate(lightingAnimation));
                if (productionParticles != null && !productionParticles.isPlaying)
                {
                    productionParticles.Play();
                }
                if (productionSound != null && !productionSound.isPlaying)
                {
                    productionSound.Play();
                }
                if (produceRocketTimePerStage[currentStage] < produceRocketTimer)
                {
                    if (productionParticles != null)
                    {
                        productionParticles.Stop();
                    }
                    if (productionSound != null)
                    {
                        productionSound.Stop();
                    }
                    state = GantryState.Finished;
                    StateResolver();
                    productionFinishedParticles.gameObject.SetActive(true);
                    productionFinishedParticles.Play();
                    Invoke("deactivateProductionFinishedParticles", productionFinishedParticles.duration);
                    // Only the current stage's rocket is shown and flown along the shared
                    // waypoints, four seconds per leg.
                    rocketPerStage[currentStage].SetActive(true);
                    rocketPerStage[currentStage].transform.position = rocketMovePositions[0].position;
                    Sequence movementSequence = DOTween.Sequence();
                    TweenCallback rocketMovementCallback = RocketMovementComplete;
                    for (int i = 1; i < rocketMovePositions.Length; i++)
                    {
                        movementSequence.Append(rocketPerStage[currentStage].transform.DOMove(rocketMovePositions[i].position, 4));
                    }
                    movementSequence.OnComplete(rocketMovementCallback);
                    movementSequence.Play();
                    productionFinishedFlags[currentStage].set = true;
                }
            }

        }
        else if (state == GantryState.Finished)
        {
            // When this stage's finished flag is set and another stage remains, the next stage
            // starts directly in NeedsResources with the count cleared. This skips Inactive and
            // its start flag. On the last stage this branch changes nothing. Until the flag is
            // set, or once currentStage equals endFlags.Length, the marker and arrow are hidden
            // every frame.
            if (currentStage != endFlags.Length && endFlags[currentStage].set)
            {
                if (currentStage + 1 < endFlags.Length)
                {
                    currentStage++;
                    resourcesCollected = 0;
                    state = GantryState.NeedsResources;
                    StateResolver();
                }
            }
            else
            {
                if (movementMarker != null) { movementMarker.SetActive(false); }
                if (arrowTarget != null) { arrowTarget.SetActive(false); }
            }
        }
    }

    void deactivateProductionFinishedParticles()
    {
        productionFinishedParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the supply particles two Updates after the last positive transfer, as the counter
    /// reset in AcceptResources climbs back to 2.
    /// </summary>
    void CheckSupplyParticles()
    {

        if (resourcePlayFrames < 2)
        {
            resourcePlayFrames++;
            if (resourcePlayFrames == 2 && resourceSupplyParticles.isPlaying)
            {
                resourceSupplyParticles.Stop();
            }
        }
    }

    /// <summary>
    /// Uses currentStage at the moment the flight ends, so it enables the rocket of the stage
    /// current at that time.
    /// </summary>
    public void RocketMovementComplete()
    {
        rocketPerStage[currentStage].GetComponent<SphereCollider>().enabled = true;
        rocketPerStage[currentStage].GetComponent<WarpKey>().enabled = true;
        Debug.Log("Its HAPPENING~~~~~~~~~~~~~~~");
    }


    #region TransferInterfaces

    /// <summary>
    /// Returns true in every state except Inactive and NeedsPower, so it is already true while
    /// resources are still wanted.
    /// </summary>
    public bool FinishedComplete()
    {
        if (state == GantryState.Inactive || state == GantryState.NeedsPower)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares against the current stage's requirement, so after a stage advances and the count
    /// resets, resources are accepted again.
    /// </summary>
    public bool AcceptResources(int resources)
    {
        if (resourcesCollected < ResourcesRequiredPerStage[currentStage])
        {
            resourcesCollected += resources;
            if (resources > 0)
            {
                resourcePlayFrames = 0;
                if (!resourceSupplyParticles.isPlaying)
                {
                    resourceSupplyParticles.Play();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only while Producing or Finished.
    /// </summary>
    public bool ResourceTransferFinished()
    {
        if (state == GantryState.Inactive || state == GantryState.NeedsPower || state == GantryState.NeedsResources)
        {
            return false;
        }
        return true;
    }
    #endregion
}
