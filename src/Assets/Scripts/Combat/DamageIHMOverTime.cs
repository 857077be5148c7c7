/*
 * Drains the linked health manager by damagePerSecond per second until its health reaches zero,
 * then deactivates this object.
 */
using UnityEngine;

public class DamageIHMOverTime : MonoBehaviour
{

    public ItemHealthManager ihm;
    public float damagePerSecond;

    private void Update()
    {
        if(ihm.health > 0)
        {
            ihm.takeDamage(damagePerSecond * Time.deltaTime);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
