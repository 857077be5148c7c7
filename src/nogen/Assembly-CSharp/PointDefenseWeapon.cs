/*
 * Shoots down enemy projectiles near this object. Start resolves the effects, the fire cooldown
 * and the search radius. Each Update then waits out the cooldown, looks for a killable projectile
 * inside the radius and, on a hit, draws a laser to it, destroys it and restarts the timer. In
 * drone mode the drone scales range and cooldown, shots rotate through the firing points inside an
 * arc, and each shot spends drone energy. Spawn places and enables the weapon and schedules
 * Destroy after the point-defense lifetime, which emits an effect and deactivates the object.
 */
using UnityEngine;

public class PointDefenseWeapon : MonoBehaviour
{
	public LineRenderer laserLine;

	public LayerMask enemyProjectileMask;

	public Transform spherePos;

	public string destroyEffect;

	public string projectileKillEffect;

	public AudioSource shootSound;

	public ParticleSystem spawnParticles;

	private EffectsItem effect;

	private EffectsItem killEffect;

	private float radius;

	private float cooldownTimer;

	private float curTimer;

	private float curRange;

	private Transform transformcache;

	[Header("Drone PD bits")]
	public bool isDronePD;

	/// <summary>
	/// Zero means the ship's point-defense cooldown divided by the lootbox fire-speed bonus; any
	/// other value is used unchanged.
	/// </summary>
	public float cooldown;

	/// <summary>
	/// Zero means the ship's point-defense distance is used.
	/// </summary>
	public float range;

	public Transform[] firingPoints;

	public float maxFireAngle;

	public string fireEffectTag;

	private EffectsItem fireEffect;

	private int currentFirePoint;

	public CombatDrone drone;

	public float powerUsage;

	private float testRange;

	private void Start()
	{
		transformcache = base.transform;
		if (destroyEffect != string.Empty)
		{
			effect = EffectsController.effectscontroller.GetParticleByID(destroyEffect);
		}
		if (projectileKillEffect != string.Empty)
		{
			killEffect = EffectsController.effectscontroller.GetParticleByID(projectileKillEffect);
		}
		if (fireEffectTag != string.Empty)
		{
			fireEffect = EffectsController.effectscontroller.GetParticleByID(fireEffectTag);
		}
		if (cooldown == 0f)
		{
			cooldownTimer = ShipController.control.PointDefenseCooldown() / LootboxController.instance.GetBonusValue(LootboxBonusType.DeployablePointDefenseFireSpeed);
		}
		else
		{
			cooldownTimer = cooldown;
		}
		if (range == 0f)
		{
			curRange = ShipController.control.PointDefenseDistance();
		}
		else
		{
			curRange = range;
		}
		curTimer = 0f;
		// Drone bonuses stack on the chosen values; e.g. range 10 with bonus 1.5 becomes 15, and
		// cooldown 2 with bonus 2 becomes 1.
		if (isDronePD)
		{
			CombatController.combatcontroller.AddTransformToColliderCheckList(drone.transform);
			curRange *= drone.GetBonusRange();
			cooldownTimer /= drone.GetCooldownBonus();
		}
	}

	private void Update()
	{
		if (curTimer < cooldownTimer)
		{
			curTimer += Time.deltaTime;
		}
		// A shot needs curTimer past cooldownTimer, and a drone also needs energy left over after
		// the cost, so a drone with 5 energy and a cost of 5 holds fire.
		if (!(curTimer > cooldownTimer) || (isDronePD && drone.currentEnergy - powerUsage <= 0f))
		{
			return;
		}
		bool flag = false;
		BaseEnemyProjectile baseEnemyProjectile = null;
		if (isDronePD)
		{
			testRange = curRange * CombatController.combatcontroller.DroneRangeBonus();
		}
		else
		{
			testRange = curRange;
		}
		Collider[] array = Physics.OverlapSphere(transformcache.position, testRange, enemyProjectileMask);
		// Only the first killable projectile is considered; if a drone's current firing point
		// doesn't face it within maxFireAngle, the frame ends with no shot.
		foreach (Collider collider in array)
		{
			baseEnemyProjectile = collider.GetComponent<BaseEnemyProjectile>();
			if (baseEnemyProjectile != null && baseEnemyProjectile.pointDefenseCanKill)
			{
				if (!isDronePD || Vector3.Angle(firingPoints[currentFirePoint].forward, baseEnemyProjectile.transform.position - firingPoints[currentFirePoint].position) < maxFireAngle)
				{
					flag = true;
				}
				break;
			}
		}
		if (!flag)
		{
			return;
		}
		// The firing point advances before it is used, so with three points shots come from index
		// 1, 2, 0, 1 and so on.
		currentFirePoint++;
		if (currentFirePoint == firingPoints.Length)
		{
			currentFirePoint = 0;
		}
		if (isDronePD && fireEffect != null)
		{
			fireEffect.Emit(firingPoints[currentFirePoint].position, firingPoints[currentFirePoint].forward, 1, true);
		}
		laserLine.enabled = true;
		if (isDronePD)
		{
			laserLine.SetPosition(0, firingPoints[currentFirePoint].position);
		}
		else
		{
			laserLine.SetPosition(0, spherePos.position);
		}
		if (isDronePD)
		{
			drone.currentEnergy -= powerUsage;
		}
		laserLine.SetPosition(1, baseEnemyProjectile.transform.position);
		laserLine.enabled = true;
		baseEnemyProjectile.Destroy();
		killEffect.Emit(baseEnemyProjectile.transform.position, base.transform.forward, 1, true);
		// The laser stays visible for 0.15 seconds before KillLaser hides it.
		Invoke("KillLaser", 0.15f);
		curTimer = 0f;
		if (shootSound != null)
		{
			shootSound.Play();
		}
	}

	private void KillLaser()
	{
		laserLine.enabled = false;
	}

	public void Spawn(Vector3 location)
	{
		// Clears any pending Destroy or KillLaser from an earlier spawn, so the lifetime restarts
		// from this call.
		CancelInvoke();
		Invoke("Destroy", ShipController.control.PointDefenseLifeTime());
		base.gameObject.SetActive(true);
		base.transform.position = location;
		curTimer = 0f;
		spawnParticles.Play();
	}

	private void OnDisable()
	{
		if (isDronePD)
		{
			CombatController.combatcontroller.RemoveTransformFromColliderChecklist(drone.transform);
		}
	}

	private void Destroy()
	{
		if (isDronePD)
		{
			CombatController.combatcontroller.RemoveTransformFromColliderChecklist(drone.transform);
		}
		CancelInvoke();
		effect.Emit(base.transform.position, base.transform.forward, 1, true);
		laserLine.enabled = false;
		base.gameObject.SetActive(false);
	}
}
