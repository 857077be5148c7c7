/*
 * When the inherited flag watch is spent, snaps the target to the first waypoint and plays a
 * DOTween sequence through the remaining waypoints in order. It then deactivates, so the move
 * starts only once.
 */
using UnityEngine;
using DG.Tweening;

public class TweenObjectsBetweenPointsOnFlagSet : BaseFlagWatcher
{
    [System.Serializable]
    public struct WaypointInfo
    {
        public Transform point;
        public float TravelTimeToNext;
    }

    public Transform target;

    [Tooltip("This will move the transform to point 1 first before it starts the journey")]
    public WaypointInfo[] wayPoints;

    void Start()
    {
        base.Start();
    }

    void Update()
    {
        base.Update();
        if(spent)
        {
            target.transform.position = wayPoints[0].point.position;
            Sequence s = DOTween.Sequence();
            for(int i = 1; i < wayPoints.Length; i++)
            {
                // Each leg uses the duration stored on its destination waypoint, so the first
                // waypoint's time is not used.
                s.Append(target.DOMove(wayPoints[i].point.position, wayPoints[i].TravelTimeToNext));
            }
            s.Play();
            this.gameObject.SetActive(false);
        }
    }
}
