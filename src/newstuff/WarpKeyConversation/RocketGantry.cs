/*
 * Drives a rocket-building gantry forward through its states: waiting for the ship, taking fuel,
 * taking resources, timed production, and finished. When production ends, a rocket flies along
 * waypoints and is then enabled. Other objects push fuel and resources in through AcceptFuel and
 * AcceptResources, and poll the two status methods. Update reads the running totals and changes
 * state, and StateResolver applies each state's pads, sliders and brightness. Each step sets a
 * story flag, and Start rebuilds the state from those flags, so the gantry resumes at the furthest
 * step reached.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RocketGantry : MonoBehaviour, IFuelTransfer, IResourceTransfer {

    /// <summary>
    /// Update only moves the state forward through this order, one transition at a time.
    /// </summary>
    private enum GantryState { Inactive, NeedsPower, NeedsResources, Producing, Finished }

    public MeshRenderer gantryMeshRenderer;
    int gantryEmitID;
    Material gantryMaterial;

    GantryState state;

    [Header("Story Stuff")]
    public string seenBeforeWarpKeyPromptFlagString;
    StoryFlag seenBeforeWarpKeyPromptFlag;
    public string warpKeyStoryString;
    StoryFlag warpKeyStory;

    [Header("Initial Stage")]
    public string distanceFoundFlagString;
    StoryFlag distanceFoundFlag;
    public float activationDistance;
    public GameObject rechargePad;


    ObjectiveSlider powerObjective;

    [Header("Recharge Station")]
    public string stationRechargeFlagString;
    StoryFlag stationRechargeFlag;
    public float stationRechargeAmount = 6000;
    public ParticleSystem chargingParticles;
    int rechargePlayFrames;
    float stationEnergy;
    public float powerOnTime = 2;
    public AnimationCurve powerOnAnimationCurve;
    public AudioSource chargeUpSound;

    [Header("Resource Station")]
    public string stationResourcesFlagString;
    public ParticleSystem resourceSupplyParticles;
    int resourcePlayFrames;
    StoryFlag stationResourcesFlag;
    ObjectiveSlider resourceObjective;
    public GameObject resourcePad;
    public int ResourcesRequired = 100000;
    int resourcesCollected;

    [Header("Producing Rocket")]
    public string stationProduceRocketFlagString;
    StoryFlag stationProduceRocketFlag;
    ObjectiveSlider productionObjective;
    public float productionDelay;
    public ParticleSystem productionParticles;
    public AnimationCurve productionLightingAnimation;
    public float produceRocketTime;
    private float produceRocketTimer;
    public AudioSource productionSound;
    public ParticleSystem productionFinishedParticles;


    [Header("Finished")]
    public string stationProductionFinishedFlagString;
    StoryFlag stationProductionFinishedFlag;
    public Transform[] rocketMovePositions;
    public GameObject rocket;
    Resource rocketScript;

    Transform transformCache;

	void Start () {

        // Reading .material gives this renderer its own material instance, so the brightness
        // writes below affect only this gantry.
        gantryMaterial = gantryMeshRenderer.material;
        // Caches the shader property ID once, so the per-frame brightness writes skip the string
        // lookup.
        gantryEmitID = Shader.PropertyToID("_Brightness");

        distanceFoundFlag = StoryController.controller.findFlagByTag(distanceFoundFlagString);

        stationRechargeFlag = StoryController.controller.findFlagByTag(stationRechargeFlagString);
        stationResourcesFlag = StoryController.controller.findFlagByTag(stationResourcesFlagString);
        stationProduceRocketFlag = StoryController.controller.findFlagByTag(stationProduceRocketFlagString);
        stationProductionFinishedFlag = StoryController.controller.findFlagByTag(stationProductionFinishedFlagString);

        // These two calls run before transformCache, rocketScript and the two prompt flags below
        // are assigned, so neither method may use those fields.
        InitialStateSet();
        StateResolver();

        transformCache = transform;
        rocketScript = rocket.GetComponent<Resource>();

        seenBeforeWarpKeyPromptFlag = StoryController.controller.findFlagByTag(seenBeforeWarpKeyPromptFlagString);
        warpKeyStory = StoryController.controller.findFlagByTag(warpKeyStoryString);
    }

    /// <summary>
    /// Checks the flags in stage order, and each later set flag overwrites the state, so the
    /// furthest stage wins. If none is set, the state keeps its default, Inactive. The last two
    /// flags both map to Finished.
    /// </summary>
    void InitialStateSet()
    { 
        if (distanceFoundFlag.set)
        {
            state = GantryState.NeedsPower;
        }
        if (stationRechargeFlag.set)
        {
            state = GantryState.NeedsResources;
        }
        if (stationResourcesFlag.set)
        {
            state = GantryState.Producing;
        }
        if (stationProduceRocketFlag.set)
        {
            state = GantryState.Finished;
        }
        if (stationProductionFinishedFlag.set)
        {
            state = GantryState.Finished;
        }
    }

    /// <summary>
    /// Applies the side effects of entering the current state. It is called from Start and once per
    /// transition, not every frame. Each objective slider taken from the GUI pool is handed back
    /// when a later state drops it. If the pool returns null, that state just runs without a
    /// slider.
    /// </summary>
    void StateResolver()
    {
        switch (state)
        {
            case GantryState.Inactive:
                if (rechargePad.activeInHierarchy) { rechargePad.SetActive(false); }
                if (resourcePad.activeInHierarchy) { resourcePad.SetActive(false); }
                break;

            case GantryState.NeedsPower:
                if (!rechargePad.activeInHierarchy) { rechargePad.SetActive(true); }
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(false); }
                if (powerObjective == null)
                {
                    powerObjective = GuiController.report.GetFreeObjectiveSlider();
                    if (powerObjective != null)
                    {
                        powerObjective.text.text = I2.Loc.ScriptLocalization.LevelStrings.Level7GantryPower;
                    }
                }
                gantryMaterial.SetFloat(gantryEmitID, 0.1f);
                break;

            case GantryState.NeedsResources:
                if (rechargePad.activeInHierarchy) { rechargePad.SetActive(false); }
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (powerObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(powerObjective);
                    powerObjective = null;
                }
                if (resourceObjective == null)
                {
                    resourceObjective = GuiController.report.GetFreeObjectiveSlider();
                    if (resourceObjective != null)
                    {
                        resourceObjective.text.text = I2.Loc.ScriptLocalization.LevelStrings.Level7GantryRessources;
                    }
                }
                // Entering NeedsResources, including a restore from Start, replays the brightness
                // ramp and the charge-up sound.
                StartCoroutine(PowerOnAnimation());
                chargeUpSound.Play();
                break;

            case GantryState.Producing:
                if (rechargePad.activeInHierarchy) { rechargePad.SetActive(false); }
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (powerObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(powerObjective);
                    powerObjective = null;
                }
                if (resourceObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(resourceObjective);
                    resourceObjective = null;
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
                break;
            case GantryState.Finished:
                if (rechargePad.activeInHierarchy) { rechargePad.SetActive(false); }
                if (!resourcePad.activeInHierarchy) { resourcePad.SetActive(true); }
                if (powerObjective != null)
                {
                    GuiController.report.ReturnObjectiveSlider(powerObjective);
                    powerObjective = null;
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
                // Full brightness marks the finished gantry; NeedsPower sets a dim 0.1 instead.
                gantryMaterial.SetFloat(gantryEmitID, 1.0f);
                break;
        }
    }

    /// <summary>
    /// Ramps brightness by sampling the curve at the elapsed fraction of powerOnTime. With
    /// powerOnTime 2, one second in samples the curve at 0.5.
    /// </summary>
    IEnumerator PowerOnAnimation()
    {
        float powerOnTimer = 0;
        while (powerOnTimer < powerOnTime)
        {
            powerOnTimer = powerOnTimer + Time.deltaTime;
            gantryMaterial.SetFloat(gantryEmitID, powerOnAnimationCurve.Evaluate(powerOnTimer / powerOnTime));
            yield return null;
        }
    }

   
    void Update()
    {
        CheckSupplyParticles();
        // Before the warp-key story flag is set, coming within activationDistance only raises the
        // prompt flag, once. After that flag is set, the same approach starts the NeedsPower
        // stage.
        if (state == GantryState.Inactive && !warpKeyStory.set && !seenBeforeWarpKeyPromptFlag.set  && Vector3.Distance(transformCache.position, SetStaticShipObject.shipTransformCache.position) < activationDistance)
        {
            seenBeforeWarpKeyPromptFlag.set = true;
        }
        else if(state == GantryState.Inactive && warpKeyStory.set)
        {
            if (Vector3.Distance(transformCache.position, SetStaticShipObject.shipTransformCache.position) < activationDistance)
            {
                state = GantryState.NeedsPower;
                distanceFoundFlag.set = true;
                StateResolver();
            }
        }
        else if (state == GantryState.NeedsPower)
        {
            if (powerObjective != null)
            {
                // Fraction of the recharge amount received, e.g. 3000 of 6000 shows as 0.5.
                powerObjective.objectiveSlider.value = stationEnergy / stationRechargeAmount;
            }
            // The check is strictly greater, so stored energy must pass the amount. AcceptFuel
            // allows this because it adds each accepted quantity whole.
            if (stationEnergy > stationRechargeAmount)
            {
                state = GantryState.NeedsResources;
                stationRechargeFlag.set = true;
                StateResolver();
            }
        }
        else if (state == GantryState.NeedsResources)
        {
            if (resourceObjective != null)
            {
                // The float cast matters: integer division would show 0 until the total is
                // reached. With the cast, 25000 of 100000 shows 0.25.
                resourceObjective.objectiveSlider.value = (float)resourcesCollected / ResourcesRequired;
            }
            if (resourcesCollected > ResourcesRequired)
            {
                state = GantryState.Producing;
                stationResourcesFlag.set = true;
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
                productionObjective.objectiveSlider.value = produceRocketTimer / produceRocketTime;
                // The lighting curve repeats once per second of production; at 2.3 seconds it is
                // sampled at 0.3.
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
                if (produceRocketTime < produceRocketTimer)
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
                    // The finished burst is shown, then hidden again by the Invoke after one
                    // particle-system duration.
                    productionFinishedParticles.gameObject.SetActive(true);
                    productionFinishedParticles.Play();
                    Invoke("deactivateProductionFinishedParticles", productionFinishedParticles.duration);
                    rocket.SetActive(true);
                    // The rocket starts at the first waypoint and tweens to each later one in
                    // turn, four seconds per leg, so three waypoints take eight seconds. The
                    // callback fires when the last leg ends.
                    rocket.transform.position = rocketMovePositions[0].position;
                    Sequence movementSequence = DOTween.Sequence();
                    TweenCallback rocketMovementCallback = RocketMovementComplete;
                    for (int i = 1; i < rocketMovePositions.Length; i++)
                    {
                        movementSequence.Append(rocket.transform.DOMove(rocketMovePositions[i].position, 4));
                    }
                    movementSequence.OnComplete(rocketMovementCallback);
                    movementSequence.Play();
                    // Setting this flag lets InitialStateSet restore Finished on a later Start.
                    stationProduceRocketFlag.set = true;
                }
            }

        }
        else if (state == GantryState.Finished)
        {
            Debug.Log("I'm Finished");
            // Disabling the component stops later Update calls, so this branch runs once.
            this.enabled = false;
        }
    }

    void deactivateProductionFinishedParticles()
    {
        productionFinishedParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each transfer resets its counter to 0, and the counter climbs one per Update. The matching
    /// particles stop when it reaches 2, which is two Updates after the last transfer. An idle
    /// counter rests at 2.
    /// </summary>
    void CheckSupplyParticles()
    {
        if (rechargePlayFrames<2)
        {
            rechargePlayFrames++;
            if (rechargePlayFrames == 2 && chargingParticles.isPlaying)
            {
                chargingParticles.Stop();
            }
        }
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
    /// Runs when the DOTween sequence ends. The rocket's SphereCollider and WarpKey are enabled
    /// only after its flight is over.
    /// </summary>
    public void RocketMovementComplete()
    {
        rocket.GetComponent<SphereCollider>().enabled = true;
        rocket.GetComponent<WarpKey>().enabled = true;
        Debug.Log("Its HAPPENING~~~~~~~~~~~~~~~");
    }

    #region TransferInterfaces
    /// <summary>
    /// Takes fuel while stored energy is below stationRechargeAmount, and returns false afterwards
    /// so the sender can stop. Any call resets the particle counter, including a zero amount, but
    /// only a positive amount starts the charging particles.
    /// </summary>
    public bool AcceptFuel(float quantity)
    {
        if (stationEnergy < stationRechargeAmount)
        {
            stationEnergy += quantity;
            rechargePlayFrames = 0;
            if (quantity > 0 && !chargingParticles.isPlaying)
                chargingParticles.Play();
            return true;
        }
        return false;
    }


    /// <summary>
    /// True once the state is past NeedsPower, meaning the fuel stage is done.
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
    /// Same accept-while-below rule as AcceptFuel, but for integer resources. Here a zero amount
    /// does not reset the particle counter.
    /// </summary>
    public bool AcceptResources(int resources)
    {
        if (resourcesCollected < ResourcesRequired)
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
    /// True from Producing onward, once the resource stage is done.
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
