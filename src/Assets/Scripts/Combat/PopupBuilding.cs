/*
 * Raises a building part out of the ground and lowers it again. Its turret fires only while it is
 * up, and the building is retired for good once its turret or section dies. PopUp and PopDown,
 * called from the distance check in Update or from outside, set the target state, emit the effect,
 * and drive the hatch animator and sounds. Update then eases the position over popupTime and runs
 * the up or down actions on arrival. A registered BossPopupManager is deregistered when this
 * component is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupBuilding : MonoBehaviour {

    BossPopupManager manager;

    public bool useDistanceCheck;
    public float distanceCheck = 10f;
    /// <summary>
    /// Squared form of distanceCheck, so the check can compare against sqrMagnitude without a
    /// square root; a distanceCheck of 10 becomes 100.
    /// </summary>
    float distanceCheckCache;
    private float magnitudeCache;
    Vector3 distanceCache;

    public float popupTime;
    public float popupHeight;
    
    [Header("Effects")]
    
    public string popupEffectString;
    EffectsItem popupEffect;
    public int popupEffectEmit = 1;
    public Transform popupEffectLocation;

    public string deathEffectString;
    EffectsItem deathEffect;

    private enum PopupState { Down, Up};
    /// <summary>
    /// currentState is where the part has arrived and newstate is where it is heading. The easing
    /// in Update runs only while the two differ.
    /// </summary>
    PopupState currentState;
    PopupState newstate;


    Vector3 originalLocalPosition;

    public ParticleSystem upParticle;
    public BuildingSection buildingSection;
    public FixedEnemyTurret enemyTurret;

    public GameObject hatch;
    public Material hatchDeathMat;
    MeshRenderer[] hatchRenderers;
    [Header("Hatch")]
    public float keepHatchAnimatorTime = 2f;
    /// <summary>
    /// Seconds since the hatch animator was last triggered. Past keepHatchAnimatorTime the animator
    /// is switched off until the next trigger.
    /// </summary>
    float hatchAnimatorTimer = 0f;
    [System.NonSerialized]
    public string openTrigger = "Open";
    [System.NonSerialized]
    public string closeTrigger = "Close";

    [Header("Arrow Target")]
    public GameObject arrowTarget;

    [Header("Audio")]
    public AudioSource popupSound;
    public AudioSource popdownSound;

    public bool breakhere = false;

    float currentLerpTime = 0;

    void OnDisable()
    {
        if (manager != null)
        {
            manager.DeRegister(this);
        }
    }

    // Use this for initialization
    void Start () {
        originalLocalPosition = transform.localPosition;
        popupEffect = EffectsController.effectscontroller.GetParticleByID(popupEffectString);
        deathEffect = EffectsController.effectscontroller.GetParticleByID(deathEffectString);

        if (hatch != null)
        {
            hatchRenderers = hatch.GetComponentsInChildren<MeshRenderer>();
        }

        // If no separate sounds are assigned, both fall back to the same AudioSource on this
        // object.
        if(popupSound == null)
        {
            popupSound = GetComponent<AudioSource>();
        }

        if (popdownSound == null)
        {
            popdownSound = GetComponent<AudioSource>();
        }

        distanceCheckCache = distanceCheck * distanceCheck;

        if (enemyTurret != null)
        {
            // The turret starts unable to fire and is armed only when the part finishes rising.
            enemyTurret.DisableFire();
        }
    }

    public void RegisterController(BossPopupManager bpm)
    {
        manager = bpm;
    }

    bool CheckForPopup()
    {
        if (!useDistanceCheck)
        {
            return false;
        }

        if (StoryController.controller.BusyWithStory())
        {
            return false;
        }

        // Without a cached ship transform the previous offset is reused. Before any offset has
        // been computed it is the zero vector, which counts as in range.
        if (SetStaticShipObject.shipTransformCache != null)
        {
            distanceCache = SetStaticShipObject.shipTransformCache.position - transform.position;
        }
        magnitudeCache = distanceCache.sqrMagnitude;

        if (magnitudeCache < distanceCheckCache)
        {
            return true;
        }

        return false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (hatchAnimatorTimer < keepHatchAnimatorTime)
        {
            hatchAnimatorTimer += Time.deltaTime;
        }
        else
        {
            if (hatch != null && hatch.GetComponent<Animator>() != null)
            {
                hatch.GetComponent<Animator>().enabled = false;
            }
        }


            // Distance toggling needs a hatch. PopUp is requested only while the target is Down
            // and PopDown only while it is Up, so each is sent once per change.
            if (hatch != null && useDistanceCheck)
        {
            if (CheckForPopup())
            {
                if (newstate == PopupState.Down)
                {
                    PopUp();
                }
            }
            else
            {
                if (newstate == PopupState.Up)
                {
                    PopDown();
                }
            }
        }

        if (hatch != null && hatchDeathMat != null)
        {
            // When a hatch and a death material are set, either a dead turret or a dead section
            // retires the building.
            if (enemyTurret != null || buildingSection != null)
            {
                bool test = false;

                if (enemyTurret != null)
                {
                    test = enemyTurret.IsDead();
                }

                if (buildingSection != null)
                {
                    test = test || buildingSection.IsDead();
                }

                if (test)
                {
                    for(int i = 0; i < hatchRenderers.Length; i++)
                    {
                        hatchRenderers[i].material = hatchDeathMat;
                    }

                    if (arrowTarget != null)
                    {
                        arrowTarget.SetActive(true);
                    }

                    if (buildingSection != null)
                    {
                        buildingSection.DisableColliderOnly();
                    }

                    if(enemyTurret != null)
                    {
                        enemyTurret.DisableCollider();
                    }

                    if (deathEffect != null)
                    {
                        deathEffect.Emit(transform.position, transform.forward, 1, true);
                    }
                    // Disabling the component ends Update, triggers OnDisable's deregistration,
                    // and makes PopUp and PopDown return early, so the part stays where it is.
                    this.enabled = false;
                    return;
                }

            }
        }

        if (currentState != newstate)
        {
            currentLerpTime += Time.deltaTime;

            // Clamping makes the equality test below exact, and that test is the only way
            // currentState catches up with newstate.
            if (currentLerpTime > popupTime)
            {
                currentLerpTime = popupTime;
            }

            if (newstate == PopupState.Up)
            {
                // Sine easing: the part rises quickly and then settles. With popupTime 1, at 0.5
                // seconds sin(pi/4) is about 0.71, so the part stands at 71% of popupHeight.
                transform.localPosition = originalLocalPosition + new Vector3(0, Mathf.Lerp(0, popupHeight, Mathf.Sin(currentLerpTime / popupTime * Mathf.PI * 0.5f)), 0);
            }
            else if (newstate == PopupState.Down)
            {
                // The same curve in reverse: halfway through popupTime the part is still about 29%
                // of popupHeight above its original position.
                transform.localPosition = originalLocalPosition + new Vector3(0, Mathf.Lerp(popupHeight, 0, Mathf.Sin(currentLerpTime / popupTime * Mathf.PI * 0.5f)), 0);
            }

            if (currentLerpTime == popupTime)
            {
                // The arrival actions run once, on the frame the easing completes.
                currentState = newstate;
                if(currentState == PopupState.Up)
                {
                    if (upParticle != null)
                    {
                        upParticle.Play();
                    }

                    if (arrowTarget != null)
                    {
                        arrowTarget.SetActive(true);
                    }

                    if (buildingSection != null)
                    {
                        buildingSection.EnableCollider();
                    }

                    if(enemyTurret != null)
                    {
                        enemyTurret.EnableFire();
                    }
                }
                else
                {
                    if(upParticle != null)
                    {
                        upParticle.Stop();
                    }

                    if (arrowTarget != null)
                    {
                        arrowTarget.SetActive(false);
                    }

                    if (buildingSection != null)
                    {
                        buildingSection.DisableColliderOnly();
                    }

                    if (enemyTurret != null)
                    {
                        enemyTurret.DisableColliderOnly();
                    }

                    if (hatch != null && hatch.GetComponent<Animator>() != null)
                    {
                        hatchAnimatorTimer = 0f;
                        hatch.GetComponent<Animator>().enabled = true;
                        // The hatch closes only after the part has fully lowered, whereas PopUp
                        // opens it as soon as rising starts.
                        hatch.GetComponent<Animator>().SetTrigger(closeTrigger);
                    }

                    if (popdownSound != null)
                    {
                        popdownSound.Play();
                    }
                }
            }
        }
	}

    public void PopUp()
    {
        if (!this.enabled)
        {
            return;
        }

        newstate = PopupState.Up;
        currentLerpTime = 0f;

        if (popupEffect != null)
        {
            if(popupEffectLocation != null)
            {
                popupEffect.Emit(popupEffectLocation.position, popupEffectLocation.forward, popupEffectEmit, true);
            }
            else
            {
                popupEffect.Emit(transform.position, transform.forward, popupEffectEmit, true);
            }
        }

        // The turret's collider is enabled as soon as rising begins, but firing waits until the
        // part arrives.
        if (enemyTurret != null)
        {
            enemyTurret.EnableCollider();
        }

        if (hatch != null && hatch.GetComponent<Animator>() != null)
        {
            hatchAnimatorTimer = 0f;
            hatch.GetComponent<Animator>().enabled = true;
            hatch.GetComponent<Animator>().SetTrigger(openTrigger);
        }

        if (popupSound != null)
        {
            popupSound.Play();
        }
    }

    public void PopDown()
    {
        if (!this.enabled)
        {
            return;
        }

        newstate = PopupState.Down;
        currentLerpTime = 0f;

        if (popupEffect != null)
        {
            if (popupEffectLocation != null)
            {
                popupEffect.Emit(popupEffectLocation.position, popupEffectLocation.forward, popupEffectEmit, true);
            }
            else
            {
                popupEffect.Emit(transform.position, transform.forward, popupEffectEmit, true);
            }
        }

        // Lowering disarms the turret and removes both colliders at once, before the part starts
        // to move.
        if (enemyTurret != null)
        {
            enemyTurret.DisableFire();
        }

        if (buildingSection != null)
        {
            buildingSection.DisableColliderOnly();
        }

        if (enemyTurret != null)
        {
            enemyTurret.DisableColliderOnly();
        }
    }
}
