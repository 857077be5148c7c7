/*
 * Steers a deployed catcher along the world Z axis until it lines up with a target, then waits for
 * the target to come within landing range and latches onto it. Start places the catcher at the
 * ship's position plus spawnOffset and looks up the attached story flag. Update then runs a
 * forward-only state machine. Initial fires timed reaction thrusts that build up or bleed off a Z
 * speed. Waiting checks the landing distance. Attached does nothing more.
 */
using UnityEngine;

public class AsteroidCatcherDeployed : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Only ever moves forward (Initial, then Waiting, then Attached); nothing here sets it back.
    /// </summary>
    private CatcherState state = CatcherState.Initial;
    public Transform CatcherHolder;
    public RoidCatcher catcherAnimator;
    private Animator catcherAnimatorCom;
    
    public string LandTriggerString;
    public string DeatchTriggerString;
    public string PrepareTriggerString;
    public string IdleTriggerString;
    
    [Header("Align To Target")]
    
    public float ZAxisSensitivity;
    public float maxAlignmentSpeed;
    public float addSpeedPerThrust;
    /// <summary>
    /// Z velocity in units per second, changed in steps of addSpeedPerThrust; maxAlignmentSpeed is
    /// checked only while steering toward the target.
    /// </summary>
    private float currentSpeed = 0;
    public float maxDistanceFromTargetToAlign;
    
    [Header("Prepare for intercept")]
    
    public float deployDistance;
    
    [Header("Attached")]
    
    public string catcherAttachedFlagString;
    private StoryFlag catcherAttachedFlag;
    
    [Header("Detach From Roid")]
    
    public string catcherDetachFlagString;
    private StoryFlag catcherDetachFlag;
    
    private Transform transformcache;
    
    private Vector3 movcache;
    
    /// <summary>
    /// Frames counted since the last downward thrust; a thrust fires only once the count exceeds
    /// downFireFrameWait, so a wait of 3 gives one thrust every fourth frame.
    /// </summary>
    private int downFireFrameCount = 0;
    public int downFireFrameWait;
    
    private int upFireFrameCount = 0;
    public int upFireFrameWait;
    
    public Vector3 spawnOffset = new Vector3(1.4f,0,0);
    
    private float curMovementSpeed = 0;
    
    // Use this for initialization
    void Start ()
    {
        transformcache = this.transform;
        // The Animator on the RoidCatcher's object takes the state triggers, while RoidCatcher
        // itself plays the thrust effects.
        catcherAnimatorCom = catcherAnimator.GetComponent<Animator>();
        // SetStaticShipObject.shipTransformCache must already be assigned when this Start runs.
        transformcache.position = SetStaticShipObject.shipTransformCache.position + spawnOffset;
        
        catcherAttachedFlag = StoryController.controller.findFlagByTag(catcherAttachedFlagString);
    }
    
    // Update is called once per frame
    void Update ()
    {
        switch(state)
        {
            case CatcherState.Initial:
                float VerticalDifference;
                
                // A positive value means the catcher sits above the target on Z and needs negative
                // speed.
                VerticalDifference = transformcache.position.z - target.position.z;
                
                // Inside the ZAxisSensitivity dead band, the else branch brakes the speed toward
                // zero instead of steering.
                if(Mathf.Abs(VerticalDifference) > ZAxisSensitivity)
                {
                    if(VerticalDifference > 0)
                    {
                        // The cap is checked before the subtraction, so a step that does not
                        // divide the cap can overshoot it: cap 2, step 0.5, speed -1.8 gives -2.3.
                        if(-maxAlignmentSpeed < currentSpeed)
                        {
                            downFireFrameCount++;
                            if(downFireFrameCount > downFireFrameWait)
                            {
                                currentSpeed -= addSpeedPerThrust;
                                catcherAnimator.FireReactionThrust("four");
                                downFireFrameCount = 0;
                            }
                        }
                    }
                    else if(maxAlignmentSpeed > currentSpeed)
                    {
                        upFireFrameCount++;
                    
                        if(upFireFrameCount > upFireFrameWait)
                        {
                            currentSpeed += addSpeedPerThrust;
                            upFireFrameCount = 0;
                            catcherAnimator.FireReactionThrust("three");
                        }
                    }
                }
                else
                {
                    // Braking uses the same frame counters as steering, so speed returns toward
                    // zero at one step per wait period.
                    if(currentSpeed > 0)
                    {
                    	downFireFrameCount++;
                        if(downFireFrameCount > downFireFrameWait)
                        {
                            currentSpeed -= addSpeedPerThrust;
                            catcherAnimator.FireReactionThrust("four");
                            downFireFrameCount = 0;
                        }
                    }
                    else if(currentSpeed < 0)
                    {
                        upFireFrameCount++;
                    
                        if(upFireFrameCount > upFireFrameWait)
                        {
                            currentSpeed += addSpeedPerThrust;
                            upFireFrameCount = 0;
                            catcherAnimator.FireReactionThrust("three");
                        }
                    }
                }
                
                movcache = transformcache.position;
                // Thrust timing is counted in frames, but movement is scaled by deltaTime.
                movcache.z += currentSpeed * Time.deltaTime;
                transformcache.position = movcache;
                
                // This is the full 3D distance, yet this state moves only along Z, so any X and Y
                // gap is not reduced here.
                if(Vector3.Distance(transformcache.position,target.position) < maxDistanceFromTargetToAlign)
                {
                    state = CatcherState.Waiting;
                    catcherAnimatorCom.SetTrigger(PrepareTriggerString);
                }
                break;
                
            case CatcherState.Waiting:
                
                // Waiting does not move the catcher; the distance shrinks only through the
                // target's own motion.
                if(Vector3.Distance(transformcache.position,target.position) <= deployDistance)
                {
                    state = CatcherState.Attached;
                    catcherAnimatorCom.SetTrigger(LandTriggerString);
                    catcherAttachedFlag.set = true;
                    // Parenting keeps the catcher's current world pose, and from then on it
                    // follows the target.
                    transformcache.parent = target;
                }
                
                break;
                
            case CatcherState.Attached:
            
                break;
        }
        
    }
    
    public void OutputDistance()
    {
        if(target != null)
        {
            Debug.Log(Vector3.Distance(target.position,this.transform.position));
        }
        else
        {
            Debug.Log("Needs a target.");
        }
    }
    
    private enum CatcherState
    {
        Initial,
        Waiting,
        Attached
    }
}
