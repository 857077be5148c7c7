/*
 * Spawns a collector drone at the idle point given by SetIdlePosition, which must be called before
 * Start runs, and destroys it and its movement target object in CleanUp. The targeting methods do
 * nothing.
 */
using UnityEngine;

public class CollectorDroneTurret : BaseWeapon, ITargetable, IDrone
{

    [Header("Drone Stuff, Not Important.")]
    public GameObject drone;

    private Transform idlePosition;

    public void clearTarget()
    {
    }

    public void setTarget(GameObject gameObject)
    {
    }

    void Start()
    {
        // Replaces the prefab reference with the spawned copy, so later uses of drone refer to the
        // instance.
        drone = Instantiate(drone);
        drone.transform.position = idlePosition.position;
        drone.GetComponentInChildren<CollectorDrone>().droneIdlePosition = idlePosition;
    }

    void Update()
    {

    }

    public override void Target(BaseEnemy enem)
    {
    }

    public void CleanUp()
    {
        // The agent's target object is a separate scene object, so it has to be destroyed on its
        // own.
        Destroy(drone.GetComponent<DroneMovement>().target.gameObject);
        Destroy(drone);
    }

    public void SetIdlePosition(Transform idle)
    {
        idlePosition = idle;
    }

    public void setTarget(Vector3 target)
    {
    }
}
