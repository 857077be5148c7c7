/*
 * Passes the damage of each tagged player projectile inside this trigger to
 * Shiva.instance.UpdateDangerDamage on every physics step it stays.
 */
using UnityEngine;

public class ShivaProjectileDetector : MonoBehaviour
{
	private void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("PlayerProjectile") && other.GetComponent<BaseProjectile>() != null)
		{
			Shiva.instance.UpdateDangerDamage(other.GetComponent<BaseProjectile>().damage);
		}
	}

	public Collider coll;
}
