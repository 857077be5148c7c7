/*
 * Reads player input each frame and turns it into commands for the ship's MoveTowards: a target
 * plus the Move flag, or a dash through BoostInDirection. Mouse and touch rays are tested in
 * order. An asteroid hit aims the mining lasers and stops the ship; a resource hit is reported as
 * clicked; a ground hit in the Fullscreen scheme sets a world target or, on a quick second press,
 * starts a dash. The joystick and keyboard schemes supply directions instead. The dash flag, its
 * timer and the time of the last press are shared by all schemes. ValidDash spends a dash charge
 * and fuel before any boost. Start reads SetStaticShipObject.ship, so that object's Awake must
 * already have run.
 */
using UnityEngine;
using CnControls;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class MovementControl : MonoBehaviour
{

	/// <summary>
	/// The ship's MoveTowards, looked up in Start. Every movement command in this class goes
	/// through it.
	/// </summary>
	MoveTowards loc;
	SetRotation2D sr2;
	public LayerMask MeshLayer;
	public LayerMask AsteroidLayer;
	public LayerMask ResourceLayer;
	public float timeOfLastPress;

	private bool blockMovement;

	/// <summary>
	/// The longest gap in seconds between two presses that still counts as a dash. For example,
	/// presses 0.15 s apart dash with the default of 0.2.
	/// </summary>
	public float dashMovement = 0.2f;

	public bool isDashing;
	public float dashMovementTime;
	public float dashMovementTimer;
	/// <summary>
	/// Set by the first instance to run Start. Later instances leave it unchanged.
	/// </summary>
	public static MovementControl control;

	public float asteroidAimTime;
	/// <summary>
	/// Time since the lasers last aimed at an asteroid. It drives their fade-out in Update.
	/// </summary>
	float asteroidAimTimer;

	void Start (){
		//getting the boat Gameobject
        if (control == null)
        {
            control = this;
        }

		loc = SetStaticShipObject.ship.GetComponent<MoveTowards>();
		asteroidAimTimer = 0;
	}


    private Vector3 previousFramePosition = new Vector3();
    private Vector3 currentFramePosition = new Vector3 ();

    float movementDistance;


	void Update ()
    {
        if (ShipController.control.isMainMenu)
        {
            return;
        }

        bool aimingAtAsteroid = false;
        bool activeStick = false;

        if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
        {
            currentFramePosition = SetStaticShipObject.shipTransformCache.position;
            // The previous position starts at zero, so the first frame inside a challenge only
            // records a position.
            if (previousFramePosition != Vector3.zero && currentFramePosition != Vector3.zero)
            {
                // The per-frame distance is scaled by 25, and top speed is that distance divided
                // by the frame time. For example, 0.2 units in a 0.02 s frame report a distance of
                // 5 and a speed of 250.
                movementDistance = (currentFramePosition - previousFramePosition).magnitude * 25;
                ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DistanceTravelled,
                                                        movementDistance);
                ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.TopSpeed,
                                                        movementDistance / Time.deltaTime);
            }
            previousFramePosition = currentFramePosition;
        }

		if(!blockMovement && !ShipController.control.IsStunned())
        {
            RaycastHit hit;
    
            Ray ray;
            
            Touch[] touches = Input.touches;

            int loops;

	
            // Runs while the mouse button is held, on the frame it is released, or whenever any
            // touch exists.
            if (Input.GetMouseButtonUp (0) || Input.GetMouseButton (0) || touches.Length > 0)
            {
                bool fakeMouse = false;
                // With two or more touches, each touch casts its own ray. Otherwise a single pass
                // uses Input.mousePosition.
                if(touches.Length > 1)
                {
                    loops = touches.Length;
                    fakeMouse = true;
                }
                else
                {
                    loops = 1;
                }
                
                //loop through every mouse press or touch
                for (int i = 0; i < loops; i++)
                {
                    if (!fakeMouse)
                    {
                        ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                    }
                    else
                    {
                        ray = Camera.main.ScreenPointToRay (touches[i].position);
                    }

						// Presses over UI are skipped: the mouse pointer when there are no
						// touches, otherwise the current touch's finger.
						if((EventSystem.current.IsPointerOverGameObject() && touches.Length == 0) || (touches.Length > 0 && EventSystem.current.IsPointerOverGameObject(touches[i].fingerId)))
						{
							continue;
						}
                    //check if we are aiming at a asteroid
						if(Physics.Raycast (ray, out hit, 100, AsteroidLayer.value) && !aimingAtAsteroid)
                    {
                        
                        //grab the asteroid script, and then aim the mining lasers.
                        Asteroid tem = hit.transform.gameObject.GetComponent<Asteroid> ();
                        // Reached only for the first asteroid hit in a frame, because
                        // aimingAtAsteroid then blocks the check. Later rays go on to the resource
                        // and ground tests.
                        if (tem != null)
                        {
                            //tell the resource controller we are touching this asteroid
                            WeaponControl.weaponcontrol.AimMiningLasers(hit.point, tem);
                            // Resetting the timer keeps the fade-out at the end of Update from
                            // running while the lasers are aimed.
                            asteroidAimTimer = 0;
                            aimingAtAsteroid = true;
                            
                            if (!activeStick)
                            {
                                //block forward movement
	                            loc.Move = false;
                            }

                        }
                    }
						else if(Physics.Raycast(ray, out hit, 100, ResourceLayer.value))
						{
							ResourceController.resourcecontroller.RegisterPlayerClicked(hit.collider.GetComponent<Resource>());
						}
						//if we are aiming at a plane, and mouse 0 is down, move.
						else if (Physics.Raycast (ray, out hit, 500, MeshLayer.value))
                    {
                        // Ground hits only act in the Fullscreen scheme. The other schemes move in
                        // their own blocks below.
                        if(ShipController.control.controlscheme == ControlScheme.Fullscreen)
                        {
                            //monitoring and controlling the dash
                            if (Input.GetMouseButtonDown(0))
                            {
                                // The && short-circuits, so ValidDash, which spends a charge and
                                // fuel, only runs when the press came quickly enough.
                                if ((Time.timeSinceLevelLoad - timeOfLastPress) < dashMovement && ValidDash()) {
                                    // The point is flattened to the ship's height, so the dash
                                    // stays horizontal.
                                    loc.BoostInDirection(new Vector3(hit.point.x,SetStaticShipObject.shipTransformCache.position.y,hit.point.z));
                                    isDashing = true;
                                    dashMovementTimer = 0;
                                }
                                // Every press is stored, whether or not it dashed, so a third
                                // quick press can dash again.
                                timeOfLastPress = Time.timeSinceLevelLoad;      
                            }

                            //if we are not dashing, but we hit the plane, then we move
                            if (!isDashing && !activeStick)
                            {
                                Vector3 position = hit.point;
                                position = new Vector3(position.x, SetStaticShipObject.shipTransformCache.position.y, position.z);
                                //set the target position
                                loc.TargetLocation = position;
                                
                                //set our move command so the boat goes towards the target location.
                                loc.Move = true;
                            }
                            //if we are dashing we dont want to set these variables true or false.
                            //also iterate the timer
                            else
                            {
                                // The dash timer only advances on frames that reach one of these
                                // branches. isDashing therefore stays set until input has kept
                                // arriving for dashMovementTime seconds.
                                dashMovementTimer += Time.deltaTime;
                                if (dashMovementTimer > dashMovementTime)
                                {
                                    isDashing = false;
                                }
                            }
                        }
                        
                        
                    }
                    else if (loc.Move)
                    {
                       // A ray that hits none of the three layers stops the ship.
                       loc.Move = false;  

                    }
                }
            }
            else if(loc.Move)
            {
                //if nothing is fired, but the boat is in move state, set it to stop movement. 
                loc.Move = false;
            }
		  
            //virutal controller controls
            if(ShipController.control.controlscheme != ControlScheme.Fullscreen && ShipController.control.controlscheme != ControlScheme.KeyboardMouse) { 


				// The joystick is looked up once, on the first frame a stick scheme is active.
				if(joystickControl == null)
				{
					joystickControl = FindObjectOfType<CnControls.SimpleJoystick>();
				}
				

                //monitoring and controlling the dash
                if (joystickControl.PointerDownThisFrame)
                {
                    if ((Time.timeSinceLevelLoad - timeOfLastPress) < dashMovement && ValidDash()) {
                        // In stick schemes the joystick direction is passed as is, because outside
                        // Fullscreen both MoveTowards and BoostInDirection treat the value as a
                        // direction.
                        loc.BoostInDirection(joystickControl.currentDirection());
                        isDashing = true;
                        dashMovementTimer = 0;
                    }
                    // Cleared here so that one press is counted only once.
                    joystickControl.PointerDownThisFrame = false;
                    timeOfLastPress = Time.timeSinceLevelLoad;      
                }

                //if we are not dashing, but we hit the plane, then we move
                if (!isDashing && joystickControl.isMovingDirection)
                {
						
                        joycache = joystickControl.currentDirection();

                        // A zero direction leaves Move as it was.
                        if (joycache.x != 0 || joycache.z != 0)
                        {
                            loc.TargetLocation = joystickControl.currentDirection();
			                //set our move command so the boat goes towards the target location.
			                loc.Move = true;

                        }

                }
                //if we are dashing we dont want to set these variables true or false.
                //also iterate the timer
                else
                {
                    dashMovementTimer += Time.deltaTime;
                    if (dashMovementTimer > dashMovementTime)
                    {
                        isDashing = false;
                    }
                }
	        
            }
                
            //keyboard control
            if(ShipController.control.controlscheme == ControlScheme.KeyboardMouse)
            {
                float horizontal = Input.GetAxis("Horizontal");
                float vertical = Input.GetAxis("Vertical");

                // Axis input becomes a direction on the ground plane: x from Horizontal, z from
                // Vertical.
                joycache = new Vector3(horizontal, 0, vertical);

                if (Input.GetKeyDown(KeyCode.Space) && !isDashing)
                {
                    // Space only dashes while some axis is held, because the dash direction comes
                    // from the axes.
                    if(horizontal != 0 || vertical != 0)
                    {
                        if(ValidDash())
                        {
                            loc.BoostInDirection(joycache);
                            
                            isDashing = true;
                            dashMovementTimer = 0;
                        }
                        
                    }
                   
                }
                //if we are dashing we dont want to set these variables true or false.
                //also iterate the timer
                else if (isDashing)
                {
                    dashMovementTimer += Time.deltaTime;
                    if (dashMovementTimer > dashMovementTime)
                    {
                        isDashing = false;
                    }
                }
                else if (joycache.x != 0 || joycache.z != 0)
                {
                    // Normalized so that diagonal input is no longer than straight input. Released
                    // keys set nothing here; the mouse block above has already cleared Move when
                    // no button is held.
                    loc.TargetLocation = joycache.normalized;
                    loc.Move = true;
                }
            }
        
            

            
        }
        else
        {
            // While blocked or stunned, input is ignored and the ship is stopped every frame.
            if (loc.Move)
            {
                loc.Move = false;
            }   
        }

        // When no asteroid was aimed at this frame, the timer runs up to asteroidAimTime and
        // passes its progress to the fade each frame. Once it passes, the lasers are stopped. The
        // timer starts at 0, so this also runs right after Start.
        if(!aimingAtAsteroid && asteroidAimTimer < asteroidAimTime)
        {
            asteroidAimTimer += Time.deltaTime;
            WeaponControl.weaponcontrol.FadeOutMiningLasers(asteroidAimTimer,asteroidAimTime);
            
            if(asteroidAimTimer > asteroidAimTime)
            {
                WeaponControl.weaponcontrol.StopAimingMiningLasers();
            }
        }

    }

    bool ValidDash()
    {
        // Both conditions must hold. Then a charge is spent and fuel is deducted, so each call
        // changes state and should only follow a dash decision.
        if (ShipController.control.DashCharge() && CombatController.combatcontroller.checkFuel(loc.dashFuelUsage))
        {
            ShipController.control.UseDashCharge();
            if (CombatController.combatcontroller.phaseBoost)
            {
                // Phase boosts cost more. For example, a usage of 10 with a multiplier of 2
                // deducts 20.
                CombatController.combatcontroller.deductFuel(loc.dashFuelUsage * ShipController.control.PhaseBoostFuelMultiplier());
            }
            else
            {
                CombatController.combatcontroller.deductFuel(loc.dashFuelUsage);
            }
            return true;
        }

        return false;

    }

    /// <summary>
    /// While this is set, Update ignores input and keeps the ship stopped.
    /// </summary>
    public void BlockPlayerMovement()
    {
        blockMovement = true;
    }

    public void UnblockPlayerMovement()
    {
        blockMovement = false;
    }

	Vector3 joycache;

    Vector3 position;

	CnControls.SimpleJoystick joystickControl;
	public bool isFiddlingWithStick()
	{
							// True only in a stick scheme, after Update has found the joystick,
							// and while it reports a direction.
							return ShipController.control.controlscheme != ControlScheme.Fullscreen && ShipController.control.controlscheme != ControlScheme.KeyboardMouse && joystickControl != null && joystickControl.isMovingDirection;
	}
}
