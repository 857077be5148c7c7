/*
 * Applies shotgun pellet hits: a particle collision with an enemy pushes its rigidbody away from
 * this object and deals physical damage, which Start scales once by the lootbox shotgun-damage
 * bonus.
 */
using UnityEngine;

public class ShotgunWeaponCollider : MonoBehaviour
{
	public float Damage;

	public AudioSource hitSound;

	public float forceToApply = 5f;

	private void Start()
	{
		Damage *= LootboxController.instance.GetBonusValue(LootboxBonusType.ShotgunDamage);
	}

	private void OnParticleCollision(GameObject other)
	{
		BaseEnemy component = other.GetComponent<BaseEnemy>();
		if (!(component != null))
		{
			return;
		}
		Rigidbody component2 = other.GetComponent<Rigidbody>();
		if ((bool)component2)
		{
			// The push is normalized, so its size is forceToApply whatever the distance; e.g. 5
			// gives an impulse of 5.
			Vector3 normalized = other.transform.position - base.transform.position;
			normalized = normalized.normalized;
			component2.AddForce(normalized * forceToApply, ForceMode.Impulse);
		}
		component.DoDamage(null, Damage, DamageType.Physical);
		if (hitSound != null)
		{
			hitSound.Play();
		}
	}
}
