/*
 * Passes player hits, matched by the tag of the collided object's root, to the ram weapon. It also
 * explodes any Asteroid hit on layer 9.
 */
using UnityEngine;

public class EnemyRamWeaponCollider : MonoBehaviour
{
    public EnemyRamWeapon rammingWeapon;

    void OnCollisionEnter(Collision collision)
    {
		if (collision.gameObject.transform.root.gameObject.tag == "Player")
		{
			rammingWeapon.ramIt(collision);

		}

        if(collision.gameObject.layer == 9)// asteroid layer
        {
            Asteroid asteroid = collision.gameObject.GetComponent<Asteroid>();

            if (asteroid != null)
            {
                asteroid.ExplodeDefineDamage();
            }
        }
	}
}
