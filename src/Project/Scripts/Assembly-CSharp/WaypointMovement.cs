/*
 * Leads an AIPathAgent through wayPointList by moving the agent's target to each waypoint in turn.
 * After a start delay of enableAtTime seconds it enables the agent. It advances to the next point
 * once within closeEnough, and at the end of the list it either loops or stops. If
 * DisableWaypointsAtRange is set, coming near the player hands movement back to the BaseEnemy AI
 * and disables this component. Without makeTarget, the agent must already have a target assigned.
 */
using UnityEngine;
using Pathfinding;

public class WaypointMovement : MonoBehaviour {
    public Transform[] wayPointList;
    public float closeEnough = .5f;
    
    public bool repeatWaypoints;

    public int startingPoint;

    AIPathAgent pathAgent;

    [Tooltip("Time to enable this ship in bla seconds")]
    public float enableAtTime = 1;
    public bool isActive;

	public Transform transformCache;

    public float DisableWaypointsAtRange;

    bool reachedEnd;

    public bool makeTarget;
	
	// Use this for initialization
	void Start () {

		pathAgent = GetComponent<AIPathAgent>();
        
                
                
        // Squared once so it can be compared with sqrMagnitude. For example, 0.5 becomes 0.25.
        closeEnough = Mathf.Pow(closeEnough,2);

        if(makeTarget)
        {
            // Creates an empty object at this position to serve as the agent's target.
            GameObject temp = new GameObject(ToString() + " Target");
            temp.transform.position = transform.position;

            pathAgent.target = temp.transform;

        }

       
       
        
        pathAgent.target.position = wayPointList[startingPoint].position;

        transformCache =  transform;
	}
	
    float checkActiveTime;

    BaseEnemy basee;
	// Update is called once per frame
	void Update () {

        //ACtivation range check

        if(DisableWaypointsAtRange > 0)
        {
            Vector3 dir = transformCache.position - SetStaticShipObject.shipTransformCache.position;
            
            // Compared with the squared distance, so a value of 100 triggers within 10 units.
            if (dir.sqrMagnitude < DisableWaypointsAtRange)
            {
                GetComponent<BaseEnemy>().ignoreMovementAI = false;
                GetComponent<WaypointMovement>().enabled = false;
            }
        }


        if (isActive)
        {
            if (!reachedEnd)
            {
                if ((transformCache.position - wayPointList[startingPoint].position).sqrMagnitude < closeEnough)
                {
                    NextPoint();
                }
                if (checkActiveTime > 1)
                {
                    if (!pathAgent.enabled)
                    {
                        pathAgent.enabled = true;
                    }
                }
            }
        }
        else
        {
            if(enableAtTime > 0)
            {
                // Counts down the start delay.
                enableAtTime -= Time.deltaTime;
            }
            else
            {
                isActive = true;
                pathAgent.target.position = wayPointList[startingPoint].position;
                
                pathAgent.enabled = true;
            }
        }
	}
	
	/// <summary>
	/// For example, with three waypoints, index 2 wraps to 0. Without repeatWaypoints, reachedEnd
	/// is set instead, and Update stops advancing.
	/// </summary>
	void NextPoint()
    {
        //if at the end of the list
        if(startingPoint + 1> wayPointList.Length - 1)
        {
            //and repeating points
            startingPoint = 0;

            //if repeating points, start from 0... otherwise stop :)

            if(!repeatWaypoints)
            {
                reachedEnd = true;
            }
        }
        else
        {
            startingPoint++;
        }
         if(!reachedEnd)
        {
            
            pathAgent.target.position = wayPointList[startingPoint].position;
                
            pathAgent.enabled = true;
        }
    }
}
