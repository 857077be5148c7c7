/*
 * Adds resource collecting to the base drone's energy and range behaviour through a small state
 * machine. Each frame the base update runs first, then held resources are pulled toward the drone,
 * then the current state picks where the movement agent heads. Idle scans on a timer for the
 * nearest free resource, and a hit moves the drone to GotTarget. GotTarget chases the resource,
 * beams and pulls it once in range and facing it, and captures it when close. The carrying states
 * head for the ship and hand resources over when near enough and the cargo has room.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectorDrone : BaseDrone
{
    public float CheckTime = 0.5f;

    public float HasResourceCheckTime = 0.1f;

    /// <summary>
    /// Starts Idle, so IsIdle reports true until a scan finds a target.
    /// </summary>
    private CollectorState state = CollectorState.Idle;

    [Header("Collector Drone Stuff")]
    public int MaximumPickups;

    public string tractorEffect;
    private EffectsItem tractorE;
    int EmitCounter;
    public int EmitEffectCount = 10;
    public LayerMask resourceLayer;
    public int maximumResourcesToPickUp;
    /// <summary>
    /// Resources already captured but not yet handed to the ship. They are still pulled along each
    /// frame by CheckResources.
    /// </summary>
    List<Resource> curResources;


    /// <summary>
    /// Shared by the Idle scan (CheckTime) and the HasResourceNotFull scan (HasResourceCheckTime).
    /// </summary>
    float checkTimer;
    [Header("Target set, draw it in")]
    public float PullSpeed;
    public float TractorRange;
    public float ActivationAngle;
    public float captureDistance;
    public float StoppingDistance = 5f;
    public Transform collectorArmTransform;
    public Transform firingTip;
    public LineRenderer LineRendererBeam;

    [Header("Tractoring Away")]
    public float maximumDistance;
    public float cutForceDistance;
    [Tooltip("1 is the maximum distance or less")]
    public AnimationCurve DistancePullStrength;
    public float playerShipDistanceCollect;
    public float maximumAngle;
    public AnimationCurve AnglePullStrength;
    public float TractoringPullStrength = 7000f;

    public Resource target;

    Transform targetTrans;

    [Header("Sound Effect Settings")]
    /// <summary>
    /// The audio source for the tractoring.
    /// </summary>
    public AudioSource soundFX;
    /// <summary>
    /// The audio source for when you pickup a resource.
    /// </summary>
    public AudioSource soundFXPickup;
    /// <summary>
    /// Volume min for sound effects between 0 and 1
    /// </summary>
    [Range(0f, 1f)]
    public float volumeRangeMin;
    /// <summary>
    /// Volume max for sound effects between 0 and 1
    /// </summary>
    [Range(0f, 1f)]
    public float volumeRangeMax;
    /// <summary>
    /// Pitch minimum for sound effect max 0 and 1
    /// </summary>
    [Range(0f, 1f)]
    public float pitchRangeMin;
    /// <summary>
    /// Pitch maximum for sound effecst max 0 and 1
    /// </summary>
    [Range(0f, 1f)]
    public float pitchRangeMax;

    private void Start()
    {
        // The base Start must run first so aiAgent, the agent's target object and transformcache
        // exist before this class uses them.
        base.Start();
        // Created here because Update reads it every frame.
        curResources = new List<Resource>();
        tractorE = EffectsController.effectscontroller.GetParticleByID(tractorEffect);
    }

    /// <summary>
    /// True only in the Idle state. Carrying or chasing counts as busy.
    /// </summary>
    public override bool IsIdle()
    {
        if(state == CollectorState.Idle)
        {
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs first so isRecharging and unitTooFarFromShip are current before the state logic
        // below reads them.
        base.Update();

        CheckResources();

        if (!unitTooFarFromShip && !isRecharging)
        {
            //We're available to seek out targets
            if (state == CollectorState.Idle)
            {
                // While idle, the drone holds at its idle point with a 1 unit arrival tolerance.
                aiAgent.target.position = droneIdlePosition.position;

                checkTimer += Time.deltaTime;
                if (checkTimer > CheckTime)
                {
                    checkTimer = 0;
                    // May switch state to GotTarget. Otherwise the drone keeps idling until the
                    // next scan.
                    CheckForTarget();
                }
                CheckBeam();
                aiAgent.endReachedDistance = 1;
            }
            else if (state == CollectorState.GotTarget)
            {
                aiAgent.target.position = targetTrans.position;
                if (target != null)
                {
                    target.PingResource();
                }
                aiAgent.endReachedDistance = StoppingDistance;
                float ourDistance = Vector3.Distance(targetTrans.position, transformcache.position);
                // Tractor range grows with the controller's range bonus, for example a range of 10
                // with a bonus of 1.5 starts tractoring within 15 units.
                if (ourDistance < TractorRange * CombatController.combatcontroller.DroneRangeBonus())
                {
                    //We're close enough to the target to start tractoring.
                    targetDir = (targetTrans.position - transformcache.parent.transform.position);
                    targetDir = targetDir.normalized;
                    float dotproductangle = Vector3.Dot(targetDir, transformcache.forward);

                    if (dotproductangle == 1) //keep acos away from exactly 1
                    {
                        dotproductangle = .99f;
                    }
                    // Converts the acos result from radians to degrees, for example a dot of 0.5
                    // gives about 1.047 rad, or 60 degrees. The beam only fires if that is below
                    // ActivationAngle.
                    float anglefinal = (Mathf.Acos(dotproductangle) * 57.29578f);

                    //First, get the angle, see if we're looking at this target, if so shoot a laser beam out.
                    if (anglefinal < ActivationAngle)
                    {
                        if (!LineRendererBeam.enabled)
                        {
                            LineRendererBeam.enabled = true;
                        }
                        collectorArmTransform.LookAt(targetTrans, Vector3.up);
                        LineRendererBeam.SetPosition(0, firingTip.transform.position);
                        LineRendererBeam.SetPosition(1, target.transform.position);
                        // The pull is scaled by frame time so its strength per second does not
                        // depend on frame rate.
                        target.AddForce(transformcache.position, PullSpeed * Time.deltaTime);

                        // Sound only starts when not already playing, each time with a random
                        // pitch and volume taken from the configured ranges.
                        if (!soundFX.isPlaying) { soundFX.pitch = Random.Range(pitchRangeMin, pitchRangeMax); soundFX.volume = Random.Range(volumeRangeMin, volumeRangeMax); soundFX.Play(); }
                    }
                    else
                    {
                        CheckBeam();
                    }

                    //check if we reached the target.
                    if (ourDistance < captureDistance)
                    {
                        // Once captured, the resource moves to the carried list, and
                        // CheckResources keeps pulling it from then on.
                        curResources.Add(target);
                        target = null;

                        if (curResources.Count > 0)
                        {
                            // Only an exact match with MaximumPickups counts as full. For example,
                            // with a maximum of 3, the third capture sends the drone home, and
                            // fewer keeps it hunting.
                            if (curResources.Count == MaximumPickups)
                            {
                                state = CollectorState.FullReturnToShip;
                            }
                            else
                            {
                                state = CollectorState.HasResourceNotFull;
                            }
                        }
                    }
                }
            }
            else if (state == CollectorState.HasResourceNotFull || state == CollectorState.FullReturnToShip)
            {
                // Both carrying states steer to the ship. Only the not-full state keeps scanning
                // for more targets on the faster HasResourceCheckTime timer.
                aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;

                if (state == CollectorState.HasResourceNotFull)
                {
                    checkTimer += Time.deltaTime;
                    if (checkTimer > HasResourceCheckTime)
                    {
                        checkTimer = 0;
                        CheckForTarget();
                    }
                }

                // Hand-over requires spare cargo room and being within playerShipDistanceCollect
                // of the ship.
                if (!CombatController.combatcontroller.CheckCargoFullNoPing() && Vector3.Distance(transformcache.position, SetStaticShipObject.shipTransformCache.position) < playerShipDistanceCollect)
                {
                    // Walks backwards so removing the current item leaves lower indexes valid. It
                    // stops as soon as the cargo fills, so any resources left over stay carried.
                    for (int i = curResources.Count - 1; i > -1; i--)
                    {
                        CombatController.combatcontroller.addResources(curResources[i]);
                        curResources.Remove(curResources[i]);
                        soundFXPickup.pitch = Random.Range(pitchRangeMin, pitchRangeMax); soundFXPickup.volume = Random.Range(volumeRangeMin, volumeRangeMax); soundFXPickup.Play();
                        if (CombatController.combatcontroller.CheckCargoFullNoPing())
                        {
                            break;
                        }
                    }

                    // The state is chosen again from what is left after the hand-over.
                    if (curResources.Count == 0)
                    {
                        state = CollectorState.Idle;
                    }
                    else if (curResources.Count > 0)
                    {
                        if (curResources.Count == MaximumPickups)
                        {
                            state = CollectorState.FullReturnToShip;
                        }
                        else
                        {
                            state = CollectorState.HasResourceNotFull;
                        }
                    }
                }
                aiAgent.endReachedDistance = 1;
                CheckBeam();
            }
        }

        else
        {
            // Reached when the drone is too far from the ship or recharging. res holds the last
            // Resource component read by the most recent scan, and its targeting is released here.
            if (res != null)
            {
                res.stopTargetting();
                res = null;
            }
            // The state follows the carried count, so a drone that was chasing drops back to
            // carrying or idle.
            if (curResources.Count > 0)
            {
                if (curResources.Count == MaximumPickups)
                {
                    state = CollectorState.FullReturnToShip;
                }
                else
                {
                    state = CollectorState.HasResourceNotFull;
                }
            }
            else
            {
                state = CollectorState.Idle;
            }
            CheckBeam();
            aiAgent.endReachedDistance = 1;
            // Runs after base.Update, so this frame the agent heads for the ship instead of the
            // idle point the base set while recharging.
            aiAgent.target.position = SetStaticShipObject.shipTransformCache.position;


        }
    }

    /// <summary>
    /// Turns the beam off and stops the tractor sound only if the beam was on, so calling it every
    /// frame costs little.
    /// </summary>
    void CheckBeam()
    {
        if (LineRendererBeam.enabled)
        {
            if (LineRendererBeam.enabled)
            {
                LineRendererBeam.enabled = false;
            }
            soundFX.Stop();
        }
    }

    enum CollectorState
    {
        FullReturnToShip,
        GotTarget,
        HasResourceNotFull,
        Idle
    }

    /// <summary>
    /// Kept as fields between scans. winner is cleared after every scan, but res keeps its last
    /// value.
    /// </summary>
    private Collider[] cols;
    private Resource res;
    float distWinner;
    private Resource winner;

    void CheckForTarget()
    {
        // Search radius is detectionRange scaled by the seek bonus at query time.
        cols = Physics.OverlapSphere(transformcache.position, (detectionRange * CombatController.combatcontroller.DroneSeekBonus()));

        for (int i = 0; i < cols.Length; i++)
        {
            res = cols[i].GetComponent<Resource>();
            // Resources already being tractored are skipped, which keeps drones from competing for
            // the same one.
            if (res != null && !res.isTractored)
            {
                // Keeps the nearest candidate. On equal distances the one found first wins.
                if (winner == null)
                {
                    winner = res;
                    distWinner = Vector3.Distance(transformcache.position, winner.transform.position);
                }
                else
                {
                    float thisdist = (Vector3.Distance(transformcache.position, res.transform.position));
                    if(thisdist < distWinner)
                    {
                        distWinner = thisdist;
                        winner = res;
                    }
                }
            }
        }
        if(winner != null)
        {
            // Marks the chosen resource as targeted and stores its transform, which the GotTarget
            // branch follows.
            winner.isTargetting();
            winner.PingResource();
            target = winner;
            state = CollectorState.GotTarget;
            targetTrans = target.transform;
        }

        winner = null;//Null it out so we don't take references (mostly for debugs)

    }
    Vector3 targetDir;

    void CheckResources()
    {
        float dotproductangle;
        float anglefinal;
        float dist;
        bool Emit = false;
        // Counts calls, so the effect fires on every (EmitEffectCount + 1)th frame. For example,
        // with 10 it fires when the counter reaches 11, then resets to 0.
        EmitCounter++;
        if (EmitCounter > EmitEffectCount)
        {
            Emit = true;
            EmitCounter = 0;
        }
        
        
        for (int i = 0; i < curResources.Count; i++)
        {
            dist = Vector3.Distance(curResources[i].transform.position, transformcache.position);

            curResources[i].PingResource(); //Pinggin is pinpointing the resource
            // Resources already within cutForceDistance are only pinged, with no force applied.
            if (dist > cutForceDistance)
            {
                if (Emit && tractorE)
                {
                    tractorE.Emit(curResources[i].transform.position, Vector3.up,1,true);
                }
                
                targetDir = (targetTrans.position - transformcache.parent.transform.position);
                targetDir = targetDir.normalized;
                dotproductangle = Vector3.Dot(targetDir, transformcache.forward);

                if (dotproductangle == 1) //keep acos away from exactly 1
                {
                    dotproductangle = .99f;
                }
                anglefinal = (Mathf.Acos(dotproductangle) * 57.29578f);

                // Each curve is sampled on a normalised input and the sum is clamped to 0..1. For
                // example, with dist 10 and maximumDistance 20 the distance curve is read at 0.5,
                // and if the two curves give 0.6 and 0.7 the sum of 1.3 clamps to 1, giving the
                // full TractoringPullStrength per second.
                float actualfinal = Mathf.Clamp((DistancePullStrength.Evaluate(dist/maximumDistance)) + (AnglePullStrength.Evaluate(anglefinal/maximumAngle)),0,1);
                curResources[i].AddForce(transformcache.position, actualfinal * TractoringPullStrength * Time.deltaTime);

            }
        }
    }
}
