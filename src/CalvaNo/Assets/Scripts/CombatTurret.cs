using UnityEngine;

/// <summary>
/// This class handles the availability of drones to be added to the ship.
/// Drones will have a prefab that are spawned when the use case permits.
/// </summary>
public class CombatTurret : BaseWeapon, IDrone {
    // Drone prefab handles the creation of the drone
    [Header("Drone Stuff")]
    public GameObject drone;
    private Transform idlePosition;
    private float rangeOriginal;
    public float bonusRange = 1;

    /// <summary>
    /// Sets the idle position for the drone.
    /// </summary>
    /// <param name="idle">Idle.</param>
    public void SetIdlePosition(Transform idle) {
        idlePosition = idle;
    }

    void Start() {
        // Create instance of prefab as a child of the turret
        // Fix the instance position at the drone manager.
        base.Start();
        drone = Instantiate<GameObject>(drone);
        drone.transform.position = idlePosition.position;
        drone.GetComponentInChildren<BaseDrone>().droneIdlePosition = idlePosition;
        drone.GetComponentInChildren<CombatDrone>().SetTargettingTurret(this);
        cacheTransform = drone.transform;
        rangeOriginal = range;
        if (useCustomPool) {
            UbhSingletonMonoBehavior<PoolManager>.instance.AddPreloadObject(projectilePrefab, projectileCount);
        }
    }
    private void CheckDroneBuff() {
        if (range != bonusRange * rangeOriginal * CombatController.combatcontroller.DroneRangeBonus()) {
            range = bonusRange * rangeOriginal * CombatController.combatcontroller.DroneRangeBonus();
        }
    }

    /// <summary>
    /// Cleans up base will remove any references that the spawned controlling drone may have to the target drone
    /// </summary>
    public void CleanUp() {
        Destroy(((DroneMovement)drone.GetComponent<DroneMovement>()).target.gameObject);
        Destroy(drone);

    }
    private bool hasTarget = false;
    public override void Target(BaseEnemy enem) {
        curTarget = enem;
        busy = true;
    }
    private void Update() {
        base.Update();
        CheckDroneBuff();
        // Preserves the history, so that the turret will not forget the current enemey until it is truly dead or out of range
        if(busy&&!hasTarget) {
            hasTarget = true;
        }
        if(!busy&&hasTarget) {
            RefreshTarget();
            hasTarget = false;
        }
    }

    public void ForceRefreshTarget() {
        RefreshTarget();
        hasTarget = false;
    }
}
