using UnityEngine;

public class DroneMovement : MonoBehaviour {

    // This controls determines if a character is allowed to search for new targets becuase some enemy behavior will keep target acquisition control of the enemy
    public bool canSearch = true;
    // This control determines if a character is allowed to move
    public bool canMove = true;
    // This essentially controls the distance at which the drone vehicle will find its targeted destination
    public float endReachedDistance = 0.2f;
    public Transform target;
    protected Transform tr;
    // Speed characteristics before the drone reaches the maximum damage/ammount of asteroids in the way
    public float speed = 3f;
    public float turningSpeed = 5;
    // Essentially slows the drone down as it gets closer to the target
    public float slowdownDistance = 0.6f;
	public float pickNextWaypointDist = 2;
	public float forwardLook = 1;
    protected float minMoveScale = 0.05f;
    // Physics control on drones that move.  Drones will avoid asteroids at their maximum angle allowance if the asteroid shows up on the raycast
    // This will cause issues when the player is directly behind a drone if the drone gets too close to the player.
    public bool avoidAsteroids = true;
    [Header("Asteroid Avoidance")]
    [HideInInspector]
    public LayerMask avoidanceLayer;
    // Avodiance angle describes the bounds of the area the drone looks for asteroids
    public float avoidanceAngle = 15;
    // This controls how far into the distance the drone will be looking for asteroids
    public float avoidanceCheckLength = 6;
    // This caps how much of the angle the drone will be added up in order to avoid overshooting an asteroid field
    public float maxStrengthLength = 1;
    // The maximum angle that the drone will add to its own movement
    public float maximumAvoidanceAngleToAdd = 20;
    [HideInInspector]
    public Rigidbody rigid;
    private Vector3 dir;
    private Vector3 targetPosition;
    private float targetDist;
    private float slowdown;
    private Vector3 forward;
    private float dot;
    private float sp;

    [HideInInspector]
    public bool targettingPlayer;


    [Header("Look and feel")]
    public Transform movementEffectLocation;
    public string movementEffectTag;
    protected EffectsItem movementEffect;
    public float movementEffectEmitWait;
    protected float movementEffectEmitWaitTimer;
    protected virtual void Awake() {
        tr = transform;
        avoidanceLayer = LayerMask.GetMask("Asteroids","BlockEnemyFire");
        rigid = GetComponent<Rigidbody>();
    }
    void Start() {
        if(movementEffectTag != null) {
            movementEffect = EffectsController.effectscontroller.GetParticleByID(movementEffectTag);
        }
    }

    private Vector3 targetDirection;
    private bool fireJets;
    void Update() {
        bool combatEnabled = CombatController.combatcontroller.CanEnemyFire();
        // Current rotation and position speed is a combination of the clamped dot product of how close the ai is to looking at its target, a slowdown control to ensure it reaches its target regardless of how far it is from it (which is combined with the dot product)
        // timed off of combat system or not
        Vector3 mov = Vector3.zero;
        if (combatEnabled) {
            mov = CalculateDirection();
            RotateTowards(targetDirection);
        }
        // If the rigidbody  is active, there is a bit more calculation to allow for physics simulation
        if (rigid!=null&&combatEnabled!=false) {
            // AddForce is the primary control, but only  
            rigid.AddForce(mov*Time.timeScale*Time.deltaTime*60);
        } else { 
            tr.Translate (mov * Time.deltaTime, Space.World);
        }
        if(fireJets&&movementEffect) { 
            if(combatEnabled) {
                if(movementEffectEmitWaitTimer>movementEffectEmitWait) {
                    movementEffect.Emit(movementEffectLocation.position, movementEffectLocation.forward, 1, true);
                    movementEffectEmitWaitTimer=0;
                } else {
                    movementEffectEmitWaitTimer+=Time.deltaTime;
                }
            }
        }
    }


    /// <summary>
    /// The vehicle will continously slerp over to the target it is facing
    /// </summary>
    /// <param name="dir">Dir.</param>
    public virtual void RotateTowards(Vector3 dir) {
        if (dir == Vector3.zero) return;

        Quaternion rot = tr.rotation;
        Quaternion toTarget = Quaternion.LookRotation(dir);

        rot = Quaternion.Slerp(rot, toTarget, turningSpeed * Time.deltaTime);
        Vector3 euler = rot.eulerAngles;
        euler.z = 0;
        euler.x = 0;
        rot = Quaternion.Euler(euler);
        rigid.rotation = rot;
    }


    /// <summary>
    /// Allows for a specific direction and force to be used for the rigidbody
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="force">Force.</param>
    public void StrafeInDirection(Vector3 direction, float force) {
        if (rigid != null) {
            rigid.AddForce(direction * force * Time.deltaTime);
        }
    }

    /// <summary>
    /// This was short, otherwise there would have been more creation of local variables that would be significantly slower than using the global ones
    /// </summary>
    /// <returns>The direction.</returns>
    private Vector3 CalculateDirection() {

        if (target ==null) {
            return Vector3.zero;
        }
        //Caches the targets position and destination properly
        dir = target.position - tr.position;
        targetPosition = target.position;
        fireJets = true;
        // Making sure the position is properly set.
        dir = targetPosition - tr.position;
        dir.y = 0;
        targetDist = dir.magnitude;
        slowdown = Mathf.Clamp01(targetDist / slowdownDistance);
        // Slow down control to make drones who ended up too far away catch up and not overshoot, using slowdown distance as primary control in this ocntext
        if (slowdown <= 0.1) {
            fireJets = false;
        }
        float angle = AvoidanceAngle();
        // Avoidance angle can fluctuate on how much it adds to the difference
        targetDirection = dir;
        targetDirection = (Quaternion.AngleAxis(angle, Vector3.up)) * targetDirection;
        if (targetDist <= endReachedDistance) {
            fireJets = false;
            return Vector3.zero;
        }
        // Updates position and rotation to point towards the enemy target
        forward = tr.forward;

        dot = Vector3.Dot(dir.normalized, forward);
        //  faster movement when the enemy is pointed towards the target
        sp = speed * (!targettingPlayer ? ShipController.control.DroneSpeedBonus():1.6f)  * Mathf.Max(dot, minMoveScale) * slowdown;
        return forward * sp;
    }

    /// <summary>
    /// This method is used to determine where near the drone asteroid fields are so that it can best avoid astroids in the way
    /// </summary>
    /// <returns>The angle.</returns>
    private float AvoidanceAngle() {
        // This is preserved as a variable to ensure that avoidance angle is not directly modified by this calculation, and is instead added on the end of this process
        float avoidance = 0;

        // This is simply combining two vectors withe avoidance maximin angle on the right and left side of the drone
        Vector3 rightVector = Quaternion.AngleAxis(avoidanceAngle, Vector3.up) * tr.forward;
        Vector3 leftVector = Quaternion.AngleAxis(-avoidanceAngle, Vector3.up) * tr.forward;

        if (avoidAsteroids) {
            // Shoots a raycast towards the right side and left side.  Weighs the right and left raycasts differently.  Favors the right side by detecting it first, then detecting the state of the left raycast
            if (Physics.Raycast(tr.position, rightVector, out detail, avoidanceCheckLength, avoidanceLayer, QueryTriggerInteraction.Ignore)) {
                // Uses a range cast, which will make this scalable for various ship lengths, and the desired degree to which a drone can avoid an Asteroid
                avoidance -= Mathf.Clamp(maximumAvoidanceAngleToAdd * (1 - (detail.distance / avoidanceCheckLength)), 0, maximumAvoidanceAngleToAdd);
            }
            if (Physics.Raycast(tr.position, leftVector, out detail, avoidanceCheckLength+1, avoidanceLayer, QueryTriggerInteraction.Ignore)) {
                // Uses a range cast, which will make this scalable for various ship lengths, and the desired degree to which a drone can avoid an Asteroid
                avoidance = (Mathf.Clamp(maximumAvoidanceAngleToAdd * (1 - (detail.distance / (avoidanceCheckLength + 1))), 0, maximumAvoidanceAngleToAdd)) ;
            }
        }
        return avoidance;
    }

    private RaycastHit detail;
}
