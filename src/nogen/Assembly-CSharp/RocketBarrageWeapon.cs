/*
 * Fires a spread of pooled rocket projectiles. CheckWeapon picks the prefab, count and fire-effect
 * tag for the ship's rocket barrage level and asks the pool to preload that many copies. Activate
 * re-checks the level and plays the fire effect from the centred firing position. It then fires
 * each projectile after jittering the firing position's local X and Y rotation within the variance
 * ranges, applying the lootbox damage bonus to each one.
 */
using UnityEngine;

public class RocketBarrageWeapon : MonoBehaviour
{
	public string level1FireEffectTag;

	public string level2FireEffectTag;

	public string level3FireEffectTag;

	public GameObject level1ProjectilePrefab;

	public GameObject level2ProjectilePrefab;

	public GameObject level3ProjectilePrefab;

	public int level1ProjectileCount;

	public int level2ProjectileCount;

	public int level3ProjectileCount;

	public Transform firingPosition;

	public float firingPositionXVariance;

	public float firingRotationYVariance;

	private GameObject currentProjectilePrefab;

	private int currentProjectileCount;

	private EffectsItem currentFireEffect;

	private string currentFireEffectTag;

	private BaseProjectile projectile;

	private void OnEnable()
	{
		CheckWeapon();
	}

	private void OnAwake()
	{
		CheckWeapon();
	}

	private void CheckWeapon()
	{
		// At level zero nothing is chosen or preloaded, so the earlier selection stays.
		if (ShipController.control.RocketBarrageLevel == 0)
		{
			return;
		}
		switch (ShipController.control.RocketBarrageLevel)
		{
		case 2:
			currentProjectilePrefab = level2ProjectilePrefab;
			currentProjectileCount = level2ProjectileCount;
			currentFireEffectTag = level2FireEffectTag;
			break;
		case 3:
			currentProjectilePrefab = level3ProjectilePrefab;
			currentProjectileCount = level3ProjectileCount;
			currentFireEffectTag = level3FireEffectTag;
			break;
		// Level 1 and any level above 3 use the level-one settings.
		default:
			currentProjectilePrefab = level1ProjectilePrefab;
			currentProjectileCount = level1ProjectileCount;
			currentFireEffectTag = level1FireEffectTag;
			break;
		}
		UbhSingletonMonoBehavior<PoolManager>.instance.AddPreloadObject(currentProjectilePrefab, currentProjectileCount);
	}

	public void Activate()
	{
		CheckWeapon();
		// The effect is looked up once and cached, so later level changes keep the first effect
		// found.
		if (currentFireEffect == null)
		{
			currentFireEffect = EffectsController.effectscontroller.GetParticleByID(currentFireEffectTag);
		}
		if (currentFireEffect != null)
		{
			// Resetting the offsets makes the fire effect play from the centre rather than from
			// the last rocket's jitter.
			firingPosition.SetLocalPositionX(0f);
			firingPosition.SetLocalEulerAnglesY(0f);
			currentFireEffect.Emit(firingPosition.position, firingPosition.forward, 1, true);
		}
		for (int i = 0; i < currentProjectileCount; i++)
		{
			projectile = UbhSingletonMonoBehavior<PoolManager>.instance.Get(currentProjectilePrefab, true).GetComponent<BaseProjectile>();
			if (projectile != null)
			{
				// E.g. an X variance of 2 places each rocket somewhere between -2 and 2 along
				// local X.
				firingPosition.SetLocalPositionX(Random.Range(firingPositionXVariance * -1f, firingPositionXVariance));
				firingPosition.SetLocalEulerAnglesY(Random.Range(firingRotationYVariance * -1f, firingRotationYVariance));
				projectile.SetBonus(LootboxController.instance.GetBonusValue(LootboxBonusType.RocketBarrageDamage), 0f);
				projectile.Fire(Vector3.zero, firingPosition.position, firingPosition.rotation);
			}
		}
	}
}
