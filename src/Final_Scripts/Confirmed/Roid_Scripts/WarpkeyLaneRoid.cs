/*
 * Moves an asteroid along the x axis by speed each frame, pausing while a story is playing, and
 * hides it once it is far enough from the world origin. Hitting the player's layer from the right
 * costs health. It also shows a green arrow once its rocket flag is set, and can start the
 * background asteroid flag when it leaves. Camera vibration runs only while one of its renderers
 * is visible.
 */
using UnityEngine;
using EZCameraShake;

public class WarpkeyLaneRoid : MonoBehaviour {
    Transform transformcache;
    public string hitEffectString;
    EffectsItem hitEffect;
    public bool active;
    public float speed;
    public int playerLayer = 16;


    float scale;
    float gravelTimer;
    float gravelTime;
    public AudioSource roidaudio;
    float calceddistance;
    public float despawnDistance;
    float shaketimer;
    bool shake;
    public float shakeFrequency;
    public float damage;

    public GameObject greenArrowGO;
    public string RocketCreatedFlagString;
    StoryFlag RocketCreatedFlag;
    public string catcherAttachedFlagString;
    StoryFlag catcherAttachedFlag;
    public string startBackgroundAsteroidFlagString;
    StoryFlag startBackgroundAsteroidFlag;

    Vector3 movement;

    /// <summary>
    /// The flags are looked up in Start, not OnEnable, so Update depends on Start having run before
    /// its first frame.
    /// </summary>
    void Start()
    {
        catcherAttachedFlag = StoryController.controller.findFlagByTag(catcherAttachedFlagString);
        startBackgroundAsteroidFlag = StoryController.controller.findFlagByTag(startBackgroundAsteroidFlagString);
        RocketCreatedFlag = StoryController.controller.findFlagByTag(RocketCreatedFlagString);
    }

    // Use this for initialization
    void OnEnable()
    {
        transformcache = transform;
        if (hitEffectString != string.Empty && hitEffect == null)
        {
            hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectString);
        }
        // Squared limit, so Update can compare against sqrMagnitude without a square root. With a
        // scene width of 100 and despawnDistance 20 this is 14400, and the rock hides once it is
        // more than 120 units from the origin.
        calceddistance = Mathf.Pow(LevelController.levelcontroller.sceneWidth + despawnDistance, 2);
    }
	
	// Update is called once per frame
	void Update () {
        if (shake)
        {
            // Fires a light vibration each time the scaled timer passes shakeFrequency, then
            // restarts the count from zero.
            shaketimer+=Time.deltaTime * scale;
            if (shaketimer>shakeFrequency)
            {
                CameraShaker.Instance.Shake(CameraShakePresets.VibrationLight);
                shaketimer=0;
            }
        }
        if (RocketCreatedFlag.set && !greenArrowGO.activeSelf)
        {
            greenArrowGO.SetActive(true);
        }
        movement = new Vector3(speed * Time.deltaTime, 0, 0);
        if (!StoryController.controller.BusyWithStory())
        {
            transformcache.position = transformcache.position + movement;
        }
        // If the catcher flag is already set when the rock leaves, the background asteroid flag is
        // raised; either way the rock deactivates.
        if (calceddistance < (transform.position.sqrMagnitude))
        {
            if (catcherAttachedFlag.set)
            {
                startBackgroundAsteroidFlag.set = true;
            }
            active = false;
            gameObject.SetActive(false);
        }
    }

    public void Initiate(Vector3 position)
    {
        // SetActive runs OnEnable first, which fills transformcache before the position is
        // written.
        gameObject.SetActive(true);
        transformcache.position = position;
        active = true;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == playerLayer)
        {
            Vector3 shippos = SetStaticShipObject.shipTransformCache.position;
            // A hit counts only when the ship is at or right of the rock and no story is running;
            // otherwise the rock keeps flying.
            if (shippos.x < transformcache.position.x || StoryController.controller.BusyWithStory())
            {
                return;
            }
            if (hitEffect != null)
            {
                hitEffect.Emit(col.contacts[0].point, transformcache.forward, 1, true);
            }
            // Damage is truncated to an int, so 12.7 deals 12.
            CombatController.combatcontroller.deductHealth((int)damage, col.contacts[0].point, false);
            active = false;
            gameObject.SetActive(false);
        }
    }

    public bool Finished()
    {
        return catcherAttachedFlag.set;
    }

    public float Speed()
    {
        return speed;
    }

    public float Scale()
    {
        return 6f;
    }

    void OnBecameVisible()
    {
            shake = true;
    }
    void OnBecameInvisible()
    {
            shake = false;
    }
}
