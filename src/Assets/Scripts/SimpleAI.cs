using UnityEngine;
using Pathfinding;

public class SimpleAI : MonoBehaviour {

    public Transform targetPosition;

    public Transform transformCache;

    private Rigidbody rb;

    public Path path;

    public int currentWaypoint = 0;

    public bool isInRange = false;

    public LayerMask stopBlockLayer;

    public float repathTime;
    private float repathTimer;

    [Header("Movement Stats")]
    public float movementSpeed;
    public float nextWaypointDistance = 3;

    private Seeker seeker;
    
    public float rotateTime = .2f;

    public float turningSpeed;

    public float stoppingDistance;

    public bool stopWhenClose;

    private float rotateTimer;

    private Vector3 wayPointCache;

    private Vector3 lookDamp;

    Quaternion quatCache;
    Quaternion toTargetQuatCache;

	// Use this for initialization
	void Start () {

        transformCache = transform;

        /*
         * Set the target position to the black flag transform cache.
         * This is a MONOSTATIC CLASS, shared globally to all objects using it.
         */
        targetPosition = SetStaticShipObject.shipTransformCache;

        /*
         * ASTAR PATHFINDING PROJECT
         * Set up the AI specific calls for the game.
         */
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();
        seeker.StartPath(transform.position, targetPosition.position, OnPathComplete);

        /*
         * Base set the cached data for the next waypoint distance and stopping distance here.
         */
        nextWaypointDistance = Mathf.Pow(nextWaypointDistance, 2);
        stoppingDistance = Mathf.Pow(stoppingDistance, 2);
        
	}

	/*
	 * This is where the AI comes from, since it's purely dependent on the pathfinding, these are performed by outside sources.
	 */
    public void OnPathComplete(Path p)
    {
        if (!p.error)
        {
            path = p;
            //Reset the waypoint counter
            p.Claim(this);
            currentWaypoint = 0;
        }

        if (p.error)
        {
            p.Release(this);
            return;
        }
    }


    /*
     * We're going to use an object manager to pool our objects. This is the reason for enabled calls here.
     */
    void OnEnable()
    {
        rotateTimer = 0;
    }


	// Update is called once per frame
	void Update () {

        if (path == null)
        {
            //We have no path to follow yet, so don't do anything
            seeker.StartPath(transform.position, targetPosition.position, OnPathComplete);
            return;
        }

        if (currentWaypoint >= path.vectorPath.Count)
        {
            seeker.StartPath(transform.position, targetPosition.position, OnPathComplete);
            return;
        }

        //Cache the look rotation for the distance between us and the next waypoint.
        if (stopWhenClose)
        {
            wayPointCache = targetPosition.position - transformCache.position;
            if (wayPointCache.sqrMagnitude < stoppingDistance && !Physics.Raycast(transform.position, wayPointCache, wayPointCache.magnitude, (int)stopBlockLayer))
            {
                isInRange = true;
                RotateTowards(wayPointCache);
                return;
            }
        }
        isInRange = false;
        
        wayPointCache = path.vectorPath[currentWaypoint] - transformCache.position;

        repathTimer += Time.deltaTime;
        if(repathTimer > repathTime)
        {
            seeker.StartPath(transform.position, targetPosition.position, OnPathComplete);
            repathTimer = 0;

        }

        RotateTowards(wayPointCache);
        /*
           * Add force in the direction our AI is facing.
           */
        rb.AddForce(transformCache.forward * 100 * Time.deltaTime);

        //Check if we're close enough to the current waypoint to continue on the path
        if (wayPointCache.sqrMagnitude < nextWaypointDistance)
        {
            currentWaypoint++;
        }
	}

    /*
     * ObjectManager pooling disable.
     */
    public void OnDisable()
    {
        if (seeker != null && !seeker.IsDone())
        {
            seeker.GetCurrentPath().Error();
        }

        if (path != null) { path.Release(this); }
        path = null;
        if (seeker != null)
        {
            seeker.pathCallback -= OnPathComplete;
        }
    }


    //Rotates the cached transform to look in the provided direction.
    protected virtual void RotateTowards(Vector3 dir)
    {
        if (dir == Vector3.zero)
        {
            return;
        }

        quatCache = transformCache.rotation;
        toTargetQuatCache = Quaternion.LookRotation(dir);

        quatCache = Quaternion.Slerp(quatCache, toTargetQuatCache, turningSpeed * Time.deltaTime);

        Vector3 euler = quatCache.eulerAngles;

        euler.z = 0;
        euler.x = 0;

        quatCache = Quaternion.Euler(euler);

        transformCache.rotation = quatCache;
    }
}
