using UnityEngine;

// A docking zone of the mothership (a trigger). While the player's ship stays inside it the ship is docked for
// what the inspector chooses: CombatController unloads the hold into RU (resourceDocked) and refuels and repairs
// (fuelDocked), then resets both for the next frame.

public class MothershipDock : MonoBehaviour
{
    public bool resourceDock = true;
    public bool fuelDock = true;

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject != SetStaticShipObject.ship)
        {
            return;
        }

        if (resourceDock)
        {
            CombatController.combatcontroller.resourceDocked = true;
        }

        if (fuelDock)
        {
            CombatController.combatcontroller.fuelDocked = true;
        }
    }
}
