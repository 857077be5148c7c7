/*
 * Spawns a deployable at this object's position with no rotation. The prefab is loaded from
 * Resources, and the path is built from the enum member name matching the ship's current level for
 * the requested subsystem. Subsystem types other than the four handled cases spawn nothing.
 */
using UnityEngine;

public class DeployableTurretWeapon : MonoBehaviour {

	public void Deploy(SubSystemType deployableType) {
		GameObject go;

		switch (deployableType) {

			case SubSystemType.DeployableTurret:
				// The path is "Subsystem/DeployableTurret/" plus the name of the enum member whose
				// value equals the level. A prefab with that name must exist, and Enum.GetName
				// gives null for a level with no matching member.
				go = (GameObject)Resources.Load("Subsystem/DeployableTurret/" + System.Enum.GetName(typeof(DeployableWeapon), ShipController.control.deployableTurretLevel), typeof(GameObject));
				go = Instantiate(go, transform.position, Quaternion.identity) as GameObject;
				break;

			case SubSystemType.DeployableRail:
				go = (GameObject)Resources.Load("Subsystem/DeployableTurret/" + System.Enum.GetName(typeof(DeployableRail), ShipController.control.DeployableRailLevel), typeof(GameObject));
				go = Instantiate(go, transform.position, Quaternion.identity) as GameObject;
				break;

			case SubSystemType.DeployableRocket:
				go = (GameObject)Resources.Load("Subsystem/DeployableTurret/" + System.Enum.GetName(typeof(DeployableRocket), ShipController.control.DeployableRocketLevel), typeof(GameObject));
				go = Instantiate(go, transform.position, Quaternion.identity) as GameObject;
				break;

			case SubSystemType.DeployableDLA:
				go = (GameObject)Resources.Load("Subsystem/DeployableTurret/" + System.Enum.GetName(typeof(DeployableDLA), ShipController.control.DeployableDLALevel), typeof(GameObject));
				go = Instantiate(go, transform.position, Quaternion.identity) as GameObject;
				break;
		
		}
	}


}
