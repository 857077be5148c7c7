/*
 * Scrolls a field of asteroids toward negative x, wraps each one back to a spawn line, and brakes
 * the whole field to a halt once a stop is requested. Each asteroid's icon transform holds its
 * logical position: Update moves the icons, and the visible object follows and is shown only near
 * the camera view or a check transform. BeginBelt runs one second after Start and fills
 * sceneAsteroids, which Update then walks every frame. A normal stop runs through
 * beltStopInitiated, the delayed StopBelt, speed decay to zero, and a final frame that stops
 * effects and sets the story flag; StopImmediate takes a shorter route through the same steps.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AsteroidBelt : MonoBehaviour
{
    public bool moveBelt = true;
    public GameObject belt;
    public float speed = 15f;
    public float speedPlusMinus = 5f;
    /// <summary>
    /// Reference points for roidMoveCheck. An asteroid within about 17.3 units of any of them
    /// (squared distance under 300) keeps its visible object active.
    /// </summary>
    public Transform[] roidMoveCheckTransforms;
    /// <summary>
    /// Set from outside to begin the stop sequence. Update reacts to it once, guarded by
    /// beltStopping, and clears it after the last asteroid has halted.
    /// </summary>
    public bool beltStopInitiated = false;
    public float slowDownSpeed = 0.5f;
    public float beltStopInitiationTime = 3f;
    public Transform resetLocation;
    /// <summary>
    /// Icons whose world x drops below this value are wrapped back to resetLocation's x.
    /// </summary>
    public float resetXPosition;
    public float resetMinZ;
    public float resetMaxZ;
    /// <summary>
    /// Probability, compared against a uniform roll between 0 and 1, that a wrapped asteroid uses
    /// the center z range instead of the general one.
    /// </summary>
    public float centerResetChance = 0.5f;
    public float resetMinZCenter;
    public float resetMaxZCenter;
    public Rigidbody playerRB;
    public float playerForceApply = 1000f;
    public ParticleSystem roidParticles;
    public GameObject centerChallengerRoids;
    public ParticleSystem ceresDamageEffect;
    public Animator ceresAnimator;
    public Animator ceresCollidersAnimator;
    public string beltStopCeresAnimationTrigger;
    public string setFlagOnceStoppedString;
    protected StoryFlag setFlagOnceStopped;
    protected bool beltStopping = false;

    public List<sceneAsteroid> sceneAsteroids = new List<sceneAsteroid>();

    /// <summary>
    /// Cleared on every moving frame and set again by any asteroid that is still moving. Once it
    /// stays false, Update only runs the one-time shutdown and then returns.
    /// </summary>
    protected bool hasActiveRoids = true;

    protected bool beltPaused = false;

    [System.Serializable]
    public struct sceneAsteroid
    {
        public float speed;
        public bool active;
        public Asteroid asteroid;
        public GameObject go;
        public Transform transform;
        public Rigidbody rb;
        public int roidMoveCheckTest;
    }

    protected Vector3 movement;

    protected float resetZ;

    protected ParticleSystem.VelocityOverLifetimeModule particleVel;
    protected ParticleSystem.MinMaxCurve particleVelRate;
    protected ParticleSystem.MainModule particleMainModule;

    /// <summary>
    /// Set only by StopImmediate. It skips the player push and the particle slowdown while the belt
    /// decelerates.
    /// </summary>
    bool stopImmediate = false;
    [Header("Belt Stop Immediate")]
    public string stopImmediateTrigger = "BeltStopImmediate";

    [Header("Center Belt Timer")]
    public float beltTime = 150f;
    public float minAsteroidCenterTime = 4f;
    /// <summary>
    /// Scales the minimum gap between center resets. With the defaults, at 75 seconds the curve is
    /// sampled at 0.5; a curve value of 0.5 there shortens the 4-second gap to 2 seconds.
    /// </summary>
    public AnimationCurve centerTimerCurve;

    protected float beltTimer = 0f;
    protected float minAsteroidCenterTimer = 0f;


    // Use this for initialization
    void Start()
    {
        // Until BeginBelt runs a second later, sceneAsteroids is empty and Update moves nothing.
        Invoke("BeginBelt", 1f);
        setFlagOnceStopped = StoryController.controller.findFlagByTag(setFlagOnceStoppedString);
    }

    private void OnEnable()
    {

    }

    void BeginBelt()
    {
        // Collects the active Asteroid objects once. Asteroids created later are not tracked here,
        // although OnTriggerEnter can still wrap them.
        Asteroid[] roids = (Asteroid[])FindObjectsOfType(typeof(Asteroid));

        sceneAsteroid temp = new sceneAsteroid();

        particleVelRate = new ParticleSystem.MinMaxCurve();

        particleVel = roidParticles.velocityOverLifetime;
        particleMainModule = roidParticles.main;

        // An Update frame during the one-second wait, with an empty list, can clear this flag.
        // Setting it again lets Update resume moving the belt.
        hasActiveRoids = true;

        for (int i = 0; i < roids.Length; i++)
        {
            temp.asteroid = roids[i];
            temp.go = roids[i].gameObject;
            temp.transform = roids[i].gameObject.transform;
            temp.rb = roids[i].gameObject.GetComponent<Rigidbody>();
            temp.active = true;
            sceneAsteroids.Add(temp);
            temp.go.transform.parent = belt.transform;
            temp.roidMoveCheckTest = 10;

        }
    }

    void StopBelt()
    {
        moveBelt = false;
    }

    void UnPauseBelt()
    {
        beltPaused = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (!hasActiveRoids)
        {
            if (beltStopInitiated)
            {
                roidParticles.Stop();
                ceresDamageEffect.Stop();
                if (!setFlagOnceStopped.set)
                {
                    setFlagOnceStopped.set = true;
                }
                beltStopInitiated = false;
            }
            return;
        }

        // During story sequences or the main menu the icons stay frozen, but each visible asteroid
        // is still shown or hidden and placed on its icon.
        if (StoryController.controller.BusyWithStory() || ShipController.control.isMainMenu)
        {
            for (int i = 0; i < sceneAsteroids.Count; i++)
            {
                if (sceneAsteroids[i].go != null)
                {
                    if (sceneAsteroids[i].asteroid != null)
                    {
                        if (sceneAsteroids[i].asteroid.icon != null)
                        {
                            if (roidMoveCheck(sceneAsteroids[i]))
                            {
                                if (!sceneAsteroids[i].go.activeInHierarchy)
                                {
                                    sceneAsteroids[i].go.SetActive(true);
                                }
                                sceneAsteroids[i].transform.position = sceneAsteroids[i].asteroid.icon.transform.position;
                            }
                            else
                            {
                                if (sceneAsteroids[i].go.activeInHierarchy)
                                {
                                    sceneAsteroids[i].go.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
            return;
        }

        // Runs once per stop. It starts the Ceres animations and schedules StopBelt after
        // beltStopInitiationTime seconds, and the speed starts to decay only after that.
        if (beltStopInitiated && !beltStopping)
        {
            ceresAnimator.SetTrigger(beltStopCeresAnimationTrigger);
            ceresCollidersAnimator.SetTrigger(beltStopCeresAnimationTrigger);
            Invoke("StopBelt", beltStopInitiationTime);
            beltStopping = true;
        }

        if (!moveBelt && !stopImmediate)
        {
            // While the belt brakes after a normal stop, the player's body is pushed along
            // positive x every frame.
            playerRB.AddForce(playerForceApply, 0, 0);

            // The velocity constant starts at 0 and keeps falling until its negative reaches the
            // particles' start speed. With a start speed of 10 and slowDownSpeed 0.5, this takes
            // 20 seconds.
            if (particleVelRate.constant * -1f < particleMainModule.startSpeed.constant)
            {

                particleVelRate.constant -= (slowDownSpeed * Time.deltaTime);
                particleVel.z = particleVelRate;
            }
        }

        hasActiveRoids = false;

        // Linear braking: at the default speed of 15 and slowDownSpeed of 0.5, the belt takes 30
        // seconds to stop.
        if (!moveBelt && speed > 0)
        {

            speed -= slowDownSpeed * Time.deltaTime;
            // Snapping to exactly zero matters because the asteroid loop picks its stopped branch
            // with speed == 0.
            if (speed <= .001)
            {
                speed = 0;
            }
        }

        movement = new Vector3(speed * Time.deltaTime * -1f, 0, 0);

        minAsteroidCenterTimer += Time.deltaTime;
        beltTimer += Time.deltaTime;

        for (int i = 0; i < sceneAsteroids.Count; i++)
        {
            if (sceneAsteroids[i].go != null)
            {
                if (sceneAsteroids[i].asteroid != null)
                {
                    if (sceneAsteroids[i].asteroid.icon != null)
                    {
                        var tempPos = sceneAsteroids[i].asteroid.icon.transform.position;
                        if (tempPos.x < resetXPosition)
                        {
                            // A center reset needs both enough time since the last one and a
                            // passed chance roll. Otherwise the wider z range is used.
                            if (minAsteroidCenterTimer > minAsteroidCenterTime * centerTimerCurve.Evaluate(beltTimer / beltTime) && centerResetChance >= Random.Range(0f, 1f))
                            {
                                resetZ = Random.Range(resetMinZCenter, resetMaxZCenter);
                                minAsteroidCenterTimer = 0;
                            }
                            else
                            {
                                resetZ = Random.Range(resetMinZ, resetMaxZ);
                            }
                            // The wrapped asteroid keeps y at 0, gets its full health back, and
                            // has its material refreshed for that health.
                            sceneAsteroids[i].asteroid.icon.transform.SetLocalPosition(resetLocation.position.x, 0, resetZ);
                            sceneAsteroids[i].asteroid.health = sceneAsteroids[i].asteroid.startHealth;
                            sceneAsteroids[i].asteroid.UpdateMaterial();
                        }

                        // Once stopped, every asteroid is pinned to its icon and shown, and none
                        // of them sets hasActiveRoids, so the next frame runs the shutdown branch.
                        if (speed == 0)
                        {
                            sceneAsteroids[i].transform.position = sceneAsteroids[i].asteroid.icon.transform.position;
                            if (!sceneAsteroids[i].go.activeInHierarchy)
                            {
                                sceneAsteroids[i].go.SetActive(true);
                            }
                        }
                        else
                        {
                            hasActiveRoids = true;

                            if (roidMoveCheck(sceneAsteroids[i]))
                            {
                                if (!sceneAsteroids[i].go.activeInHierarchy)
                                {
                                    sceneAsteroids[i].go.SetActive(true);
                                }
                                sceneAsteroids[i].transform.position = sceneAsteroids[i].asteroid.icon.transform.position;
                            }
                            else
                            {
                                if (sceneAsteroids[i].go.activeInHierarchy)
                                {
                                    sceneAsteroids[i].go.SetActive(false);
                                }
                            }

                            // The icon moves after the visible object has been placed, so the
                            // visible asteroid trails its icon by one frame of movement.
                            sceneAsteroids[i].asteroid.icon.transform.position += movement;

                        }
                    }

                }
            }
        }

    }

    /// <summary>
    /// Stops the belt for a flag that is already set. Effects shut off at once and speed drops to
    /// 1, so at slowDownSpeed 0.5 the asteroids halt after about 2 seconds. Setting
    /// beltStopInitiated also lets Update fire the regular stop triggers and set the story flag
    /// once everything has halted.
    /// </summary>
    public void StopImmediate()
    {
        ceresAnimator.SetTrigger(stopImmediateTrigger);
        ceresCollidersAnimator.SetTrigger(stopImmediateTrigger);
        moveBelt = false;
        hasActiveRoids = true;
        speed = 1;
        roidParticles.Stop();
        roidParticles.gameObject.SetActive(false);
        ceresDamageEffect.Stop();
        beltStopInitiated = true;
        stopImmediate = true;
        Debug.Log("Stop Immediate Set");
    }

    /// <summary>
    /// True when the icon is inside the combat camera's view or near any check transform. With an
    /// empty check array it returns false without testing the camera.
    /// </summary>
    bool roidMoveCheck(sceneAsteroid roido)
    {
        for (int i = 0; i < roidMoveCheckTransforms.Length; i++)
        {
            if (CombatController.combatcontroller.WithinCameraView(roido.asteroid.icon.transform.position))
            {
                return true;
            }

            if ((roidMoveCheckTransforms[i].position - roido.asteroid.icon.transform.position).sqrMagnitude < 300f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Asteroids touching this trigger are sent straight back to the spawn line, and both the
    /// object and its icon are moved. Unlike the wrap in Update, the center range here depends only
    /// on centerResetChance and not on the center timer.
    /// </summary>
    void OnTriggerEnter(Collider roid)
    {
        if (roid.gameObject.layer == LayerMask.NameToLayer("Asteroids"))
        {
            if (centerResetChance >= Random.Range(0f, 1f))
            {
                resetZ = Random.Range(resetMinZCenter, resetMaxZCenter);
            }
            else
            {
                resetZ = Random.Range(resetMinZ, resetMaxZ);
            }

            roid.gameObject.transform.SetLocalPosition(resetLocation.position.x, 0, resetZ);
            roid.gameObject.GetComponent<Asteroid>().icon.transform.SetLocalPosition(resetLocation.position.x, 0, resetZ);

            roid.gameObject.GetComponent<Asteroid>().health = roid.gameObject.GetComponent<Asteroid>().startHealth;
            roid.gameObject.GetComponent<Asteroid>().UpdateMaterial();
        }
    } 
}
