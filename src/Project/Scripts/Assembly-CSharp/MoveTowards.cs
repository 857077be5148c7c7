/*
 * Steers the ship's rigidbody toward a target on every physics step. MovementControl writes
 * TargetLocation and Move. FixedUpdate turns that value into a target direction and measures its
 * angle to the ship's forward axis. From that angle it sets forward thrust, torque, animator
 * values, jet particles and the turning sound. In the Fullscreen scheme the target is a world
 * point, which is made relative to the ship; in the other schemes it is already a direction.
 * BoostInDirection applies the dash impulse. The mainEngineOn, leftJetsOn and rightJetsOn flags
 * record particle state, so effects only start or stop when that state changes.
 */
using UnityEngine;
using Pathfinding;

public class MoveTowards : MonoBehaviour
{

	[Header ("Movement Variables")]
	public float forwardForce;
	public float turnSpeed;
	private Transform transformCache;
    private Rigidbody rb;
    private Vector3 hitPoint;
    public Vector3 target;

    private float moveAngleSize;

    public float moveAngleCutoffLarge = 45f;
    public float moveAngleCutoffSmall = 5f;
	public float jetAngleCutoff = 10f;

    /// <summary>
    /// Read and written through Move. While it is false, FixedUpdate applies no force and shuts the
    /// effects down.
    /// </summary>
    private bool moving;
    private float direction;

    public float fuelEmptySpeedPenaltyPercentage;

    public bool Move
    {
        get
        {
            return moving;
        }
        set
        {
            moving = value;
        }
    }

    /// <summary>
    /// Stores the raw value from MovementControl in hitPoint. FixedUpdate decides, per control
    /// scheme, whether to read it as a point or as a direction.
    /// </summary>
    public Vector3 TargetLocation
    {
        get
        {
            return hitPoint;
        }
        set
        {
            hitPoint = value;
        }
    }

	[Header ("Dashing")]
    public ParticleSystem dashParticle;
    public float dashEffectTime;
    /// <summary>
    /// Counts up from 0 after each dash. While it is below dashEffectTime, the dash particles stay
    /// aligned with the ship; once it passes, they are stopped.
    /// </summary>
    private float dashEffectTimer;
    public float dashFuelUsage;

	[Header ("Ship Animations")]
	public Animator BoatAnimator;
	
    // Use this for initialization
    void Start () {
        // Caches components and reads the ship's speed and turn values. leftEngines and
        // rightEngines must be assigned, because the jet toggles below loop over the particle
        // systems collected from their children here.
        rb = GetComponent<Rigidbody>();
        transformCache = transform;
        moving = false;
        leftEngineParticles = leftEngines.GetComponentsInChildren<ParticleSystem>();
        rightEngineParticles = rightEngines.GetComponentsInChildren<ParticleSystem>();

		forwardForce = ShipController.control.ShipSpeed();
		turnSpeed = ShipController.control.ShipTurn();
        
	}

	[Header ("Movement Graphics")]
	public BaseEngineTrail engineTrail;
	public GameObject leftEngines;
	ParticleSystem[] leftEngineParticles;
	public GameObject rightEngines;
	ParticleSystem[] rightEngineParticles;
	bool mainEngineOn;
	bool leftJetsOn;
	bool rightJetsOn;

	[Header("Ship Audio")]
	public AudioSource engineNoise;
	public AudioSource turnNoise;
    public AudioSource boostNoise;
	public float audioStopTime;
	private float audioStopTimer;
	private float audioActiveVolume;

	public float audioTurnStopTime;
	private float audioTurnStopTimer;
	private float audioTurnActiveVolume;

    private enum JetRotation
    {
		Left,
		Right}

    ;

	protected float percentage;
	protected float rotationModifier;
	protected float forwardModifier;
	protected float sign;
	protected float signedSpeed;
	protected Vector3 referenceRight;

	public ManualTrail manualTrail;

    void FixedUpdate()
    {
        if (ShipController.control.isMainMenu)
        {
            return;
        }

        if (dashEffectTimer < dashEffectTime)
        {
            dashEffectTimer += Time.deltaTime;
            // startRotation is in radians, so the yaw minus 90 degrees is converted; for example,
            // a yaw of 90 gives 0.
            dashParticle.startRotation = ((-90 + SetStaticShipObject.shipTransformCache.eulerAngles.y) * Mathf.Deg2Rad);
            if (dashEffectTimer > dashEffectTime)
            {
                dashParticle.Stop();
            }
        }

        if (moving)
        {
            if(manualTrail != null)
            {
                manualTrail.Accelerate();
            }

            if(ShipController.control.controlscheme == ControlScheme.Fullscreen)
            {
                // In Fullscreen, hitPoint is a world point, so subtracting the ship position turns
                // it into a direction. The other schemes already supply a direction.
                target = hitPoint - transform.position;
            }
            else
            {
                target = hitPoint;
            }
            

            // Vector3.Angle returns 0 to 180 degrees, so percentage runs from 0 (facing the
            // target) to 1 (facing away). For example, 45 degrees gives 0.25: turning is scaled by
            // 0.25 and forward thrust by 0.75.
            moveAngleSize = Vector3.Angle(target, transform.forward);

			percentage = moveAngleSize/180f;
			rotationModifier = percentage;
			forwardModifier = 1-percentage;

			BoatAnimator.SetTrigger("Move");
			BoatAnimator.SetFloat("ForwardThrust",forwardModifier,0.25f,Time.deltaTime);

			//if the ship is facing within a large margin towards the direction travelling in
            if(moveAngleSize < moveAngleCutoffLarge)
            {
                // With the default cutoffs, angles from 5 to 45 degrees get both thrust and
                // torque. Above 45 degrees the ship only turns.
                MoveForward(forwardModifier);
            }

            //if the ship is not facing within a small marging towards the direction travelling in
            if (moveAngleSize > moveAngleCutoffSmall)
            {
    			// Restarts the turn sound and resets its fade timer when the sound has stopped, or
    			// when CheckTurningAudio has faded it below the active volume.
    			if(!turnNoise.isPlaying || turnNoise.volume < audioTurnActiveVolume)
    			{
    				turnNoise.Play();
    				turnNoise.volume = audioTurnActiveVolume;
    				audioTurnStopTimer = 0;
    			}
    			referenceRight = Vector3.Cross(Vector3.up, transform.forward);
				// Vector3.Cross(up, forward) is the ship's right axis, so a positive dot product
				// means the target lies to the right. Mathf.Sign returns 1 for 0, so a target
				// straight ahead or straight behind counts as right.
				sign = Mathf.Sign(Vector3.Dot(target, referenceRight)); // Determine the rotation direction.	
				// Uses the current turn value from ShipController, not the turnSpeed field.
				signedSpeed = sign * ShipController.control.ShipTurn();
                if (moveAngleSize > jetAngleCutoff)
                {
    				BoatAnimator.SetFloat("RotationBon",rotationModifier * sign,0.25f,Time.deltaTime);
    
                    // A turn to the right fires the left jets, and a turn to the left fires the
                    // right jets. FireRotationJets keeps only one side lit.
                    if (signedSpeed > 0)
                    {
                        FireRotationJets(JetRotation.Left);
                    }
                    else
                    {
                        FireRotationJets(JetRotation.Right);
                    }
                }
                // Torque grows with the angle. At 90 degrees it is half the signed turn value; at
                // 180 degrees it is the full value.
                rb.AddTorque(transform.up * signedSpeed * rotationModifier);
            }
            //if the ship is facing the direction moving, there is no need for
            else
            {
				// Inside the small cutoff the ship counts as aligned, so the jets go off and the
				// turn sound fades out.
				TurnOffRotationJets();
				BoatAnimator.SetFloat("RotationBon",0,0.25f,Time.deltaTime);

				if(turnNoise.isPlaying)
				{
					CheckTurningAudio();
				}
            }
            
        }

        //if not moving
        else
        {
			if(manualTrail != null)
            {
                manualTrail.Decelerate();
            }

			// When not moving, the animator values drop to 0 at once, without the damping used
			// while moving.
			BoatAnimator.SetFloat("RotationBon",0);
            BoatAnimator.SetFloat("ForwardThrust",0);

            // The flags guard each stop, so the particle loops only run when something is actually
            // on.
            if (leftJetsOn)
            {
                TurnOffLeftRotationJets();
            }

            if (rightJetsOn)
            {
                TurnOffRightRotationJets();
            }

            if (mainEngineOn)
            {
                TurnOffMainEngineParticles();
            }

			if(turnNoise.isPlaying)
			{
				CheckTurningAudio();
			}
        }
    }

	void CheckTurningAudio()
	{
		// Fades turnNoise linearly from the active volume to 0 over audioTurnStopTime, then stops
		// it. For example, with a stop time of 0.5 s, after 0.25 s the volume is half the active
		// volume. Lerp clamps its factor, so the volume holds at 0 once the time is exceeded.
		audioTurnStopTimer += Time.deltaTime;
		turnNoise.volume = Mathf.Lerp(audioTurnActiveVolume,0,audioTurnStopTimer/audioTurnStopTime);

		if(audioTurnStopTimer > audioTurnStopTime)
		{
			turnNoise.Stop();
		}
	}

    public void BoostInDirection(Vector3 position)
    {
        if (!CombatController.combatcontroller.phaseBoost)
        {
            // Fullscreen passes a world point, so the direction is measured from the ship. The
            // other schemes pass a direction.
            if (ShipController.control.controlscheme == ControlScheme.Fullscreen)
            {
                vDirection = (position - SetStaticShipObject.shipTransformCache.position);
            }
            else
            {
                vDirection = position;
            }
            // The direction is normalized, so only the ship's dash force and the loot bonus set
            // the impulse size. A zero direction gives no impulse.
            rb.AddForce(vDirection.normalized * ShipController.control.ShipDashForce() * LootboxController.instance.GetBonusValue(LootboxBonusType.BoostPower), ForceMode.Impulse);
            boostNoise.Play();
            // Restarting the timer lets FixedUpdate align the dash particles and later stop them.
            dashEffectTimer = 0;
            dashParticle.Play();
            EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.VibrationLight);            
        }
        else
        {
            // During a phase boost, the move is handed to CombatController together with the
            // rigidbody. The timer is reset, but no dash particles are played here.
            dashEffectTimer = 0;
            EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.VibrationLight);
            CombatController.combatcontroller.PhaseBoost(position, rb);
        }
    }

	protected Vector3 vDirection;
	protected Vector3 forceToAdd;

    void MoveForward(float modifier)
    {
        if (!mainEngineOn)
        {
            TurnOnMainEngineParticles();
        }
		
		// Speed is read again on each call, so changes to ShipSpeed apply at once.
		forwardForce = ShipController.control.ShipSpeed();
		// Force = forward × speed × alignment × fuel factor, with full force only when
		// checkFuel(0.1f) passes. For example, speed 20, modifier 0.75, no fuel and a penalty of
		// 0.5 give 7.5.
		forceToAdd = transform.forward * forwardForce * modifier * ((CombatController.combatcontroller.checkFuel(0.1f)) ? 1 : fuelEmptySpeedPenaltyPercentage);
        rb.AddForce(forceToAdd);
    }

    void TurnOffMainEngineParticles()
    {
		engineTrail.TurnOffMainEngineParticles();
		mainEngineOn = false;
		// Turning the main engine off also fires the TiltForward animator trigger.
		BoatAnimator.SetTrigger("TiltForward");
    }

	public void TurnOnMainEngineParticles()
    {
		engineTrail.TurnOnMainEngineParticles();
		mainEngineOn = true;
		
    }

    /// <summary>
    /// Keeps the two jet sides exclusive: the requested side is switched on and the other off, each
    /// only if its flag shows a change.
    /// </summary>
    void FireRotationJets(JetRotation direction)
    {
        if (direction == JetRotation.Left)
        {
            if (!leftJetsOn)
            {
                TurnOnLeftRotationJets();                
            }
            if (rightJetsOn)
            {
                TurnOffRightRotationJets();                
            }
        }
        else if (direction == JetRotation.Right)
        {
            if (!rightJetsOn)
            {
                TurnOnRightRotationJets();                
            }
            if (leftJetsOn)
            {
                TurnOffLeftRotationJets();                
            }
        }
    }

    void TurnOffLeftRotationJets()
    {
        leftJetsOn = false;
        // Sets the flag first, then stops only the systems that are still playing.
        for (int i = 0; i < leftEngineParticles.Length; i++)
        {
            if (leftEngineParticles[i].isPlaying)
            {
                leftEngineParticles[i].Stop();
            }
        }
    }

    void TurnOnLeftRotationJets()
    {
        leftJetsOn = true;
        for (int i = 0; i < leftEngineParticles.Length; i++)
        {
            // Only stopped systems are played, so systems already running are not restarted.
            if (leftEngineParticles[i].isStopped)
            {
                leftEngineParticles[i].Play();
            }
        }
    }

    void TurnOffRightRotationJets()
    {
        rightJetsOn = false;
        for (int i = 0; i < rightEngineParticles.Length; i++)
        {
            if (rightEngineParticles[i].isPlaying)
            {
                rightEngineParticles[i].Stop();
            }
        }
    }

    void TurnOnRightRotationJets()
    {
        rightJetsOn = true;
        for (int i = 0; i < rightEngineParticles.Length; i++)
        {
            if (rightEngineParticles[i].isStopped)
            {
                rightEngineParticles[i].Play();
            }
        }
    }

    /// <summary>
    /// Used when the ship is aligned. Switches both sides off whatever their flags say.
    /// </summary>
    void TurnOffRotationJets()
    {
        TurnOffLeftRotationJets();
        TurnOffRightRotationJets();
    }
}
