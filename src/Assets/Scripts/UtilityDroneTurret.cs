/*
 * A weapon slot whose only work is spawning a utility drone and handing it an idle transform; its
 * targeting members do nothing. SetIdlePosition has to run before Start. CleanUp destroys the
 * drone's movement target object and then the drone.
 */
using UnityEngine;

public class UtilityDroneTurret : BaseWeapon, ITargetable, IDrone {
    [Header("Drone Stuff, Not Important.")]
    public GameObject drone;
    private Transform idlePosition;

    public void clearTarget() {
        
    }

    public void setTarget(GameObject gameObject) {
    }

    // Use this for initialization
    void Start() {
        // Replaces the prefab reference with the spawned instance, so CleanUp later destroys the
        // instance.
        drone = Instantiate(drone);
        drone.transform.position = idlePosition.position;

        drone.GetComponentInChildren<UtilityDrone>().droneIdlePosition = idlePosition;
    }

    // Update is called once per frame
    void Update() {

    }

    public override void Target(BaseEnemy enem) {
    }

    public void CleanUp() {
        Destroy(drone.GetComponent<DroneMovement>().target.gameObject);
        Destroy(drone);
    }

    public void SetIdlePosition(Transform idle) {
        idlePosition = idle;
    }

    public void setTarget(Vector3 target) {
    }
}
