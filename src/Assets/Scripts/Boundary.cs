/*
 * Scales a boundary mesh to the level's sceneWidth and shows it only while the ship is within
 * displayDistance of that radius. Squared distances are compared so no square root is needed.
 * Trigger exit and enter set and clear the combat controller's out-of-bounds flag.
 */
using UnityEngine;

public class Boundary : MonoBehaviour {

    public LevelController levelController;
    float radius;

	// Use this for initialization
	void Start () {
        radius = levelController.sceneWidth;
        transform.localScale = new Vector3(radius, radius, 1);
        // Example: radius 100 and displayDistance 10 give 8100, so the mesh shows once the ship is
        // more than 90 from the origin.
        sqrDisplayDistance = Mathf.Pow(radius - displayDistance, 2);
        mrCache = GetComponent<MeshRenderer>();
    }

    public float displayDistance;
    float distCache;
    float sqrDisplayDistance;
    MeshRenderer mrCache;

    private void Update() {
        distCache = SetStaticShipObject.shipTransformCache.position.sqrMagnitude;
        if (distCache > sqrDisplayDistance) {
            if (!mrCache.enabled) {
                mrCache.enabled = true;
            }
        } else {
            if (mrCache.enabled) {
                mrCache.enabled = false;
            }
        }
    }

    /// <summary>
    /// Only the scale changes here; sqrDisplayDistance still comes from the radius read in Start.
    /// </summary>
    public void UpdateSize(float newSize) {
        radius = newSize;
        transform.localScale = new Vector3(radius, radius, 1);
    }

    private void OnTriggerExit(Collider col) {
        CombatController.combatcontroller.outofBounds = true;
    }

    private void OnTriggerEnter(Collider col) {
        CombatController.combatcontroller.outofBounds = false;
    }
}
