/*
 * Tells any BeetleShip whose collider enters this trigger that it is in range.
 */
using UnityEngine;

public class EmpBeetleTarget : MonoBehaviour
{
    private BeetleShip temp;
    
    void OnTriggerEnter(Collider col)
    {
        temp = col.GetComponent<BeetleShip>();
        if(temp != null)
        {
            temp.BeetleInRange();
        }
    }
}
