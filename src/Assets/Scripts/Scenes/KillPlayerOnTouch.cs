/*
 * On a collision with anything whose root carries killTag, deducts an overwhelming amount of
 * health through the combat controller, at the ship's position.
 */
using UnityEngine;

public class KillPlayerOnTouch : MonoBehaviour
{
    public string killTag = "Player";


    void OnCollisionEnter(Collision col)
    {
        if (this.isActiveAndEnabled)
        {
            if (col.transform.root.CompareTag(killTag))
            {
                CombatController.combatcontroller.deductHealth(9999999, SetStaticShipObject.shipTransformCache.position, false);
            }
        }
    }
}
