/*
 * Runs an expanding damage wave around the object. FireDeathPulse shakes the camera, plays the
 * wave and its sound, and resets the timer. While the pulse is live, each frame's Update grows an
 * overlap sphere from startSize toward endSize over maxTime. Enemies inside take damage, and enemy
 * projectiles flagged pointDefenseCanKill are destroyed. Start must run first, because it caches
 * the transform, the damage rate, the range multiplier and the optional kill effect.
 */
using UnityEngine;
using EZCameraShake;

public class DeathPulse : MonoBehaviour {

	private bool isFiring;
	public ParticleSystem waveEffect;

	public string projectileKillEffect = null;

	private EffectsItem killEffect = null;
	public float startSize;
	public float endSize;
	private float timer;
	public float maxTime;
	public AudioSource waveAudio;
	public int particleEmitAmount;

	private Transform transformCache = null;
	public LayerMask enemyLayer;

	private float damage;
	private float bonusRange = 0f;
	private float bonusDamage = 0f;

	private Collider[] colliderCache;
	private BaseEnemy beCache;
	private BaseEnemyProjectile bep;

	// Use this for initialization
	void Start () {
		transformCache = transform;

		// A per-second rate: Update multiplies it by Time.deltaTime, so an enemy that stays inside
		// for the whole pulse takes roughly damage × maxTime.
		damage = ShipController.control.DeathPulseDamage() * LootboxController.instance.GetBonusValue(LootboxBonusType.EnergyPulseDamage);

		bonusRange = LootboxController.instance.GetBonusValue (LootboxBonusType.EnergyPulseRange);

		if (projectileKillEffect != null) {
			killEffect = EffectsController.effectscontroller.GetParticleByID (projectileKillEffect);
		}
	}

	// Update is called once per frame
	void Update () {
		if (isFiring == true) {
			timer += Time.deltaTime;

			if (timer > maxTime) {
				isFiring = false;
			}

			if (isFiring == true) {
				// The radius is interpolated linearly, then scaled by the lootbox range bonus;
				// e.g. startSize 1, endSize 11, maxTime 2, timer 1 gives (1 + 10 × 0.5) ×
				// bonusRange = 6 × bonusRange.
				colliderCache = Physics.OverlapSphere(transformCache.position, (startSize + (endSize - startSize) * timer / maxTime) * bonusRange, enemyLayer);

				for (int i = 0; i < colliderCache.Length; i ++) {
					beCache = colliderCache[i].GetComponent<BaseEnemy>();
					if (beCache != null) {

						beCache.DoDamage(null, damage * Time.deltaTime, DamageType.Heavy);
					}

					bep = colliderCache[i].GetComponent<BaseEnemyProjectile>();

					//these guys can be destroyed by a pulse..
					if (bep != null && bep.pointDefenseCanKill)
					{
						bep.Destroy();

						if(killEffect != null)
						{
							killEffect.Emit(bep.transform.position, transform.forward, 1, true);
						}
					}
				}
			}
			else {
				// Reached on the one frame the timer passes maxTime; after that the outer check
				// fails, so Stop is called once.
				waveEffect.Stop();
			}
			beCache = null;
		}
	}

	public void FireDeathPulse() {
		CameraShaker.Instance.Shake(CameraShakePresets.Explosion);
		// Resetting the timer means a second call during a pulse restarts the wave from startSize.
		isFiring = true;
		timer = 0;
		waveEffect.Play();
		waveAudio.Play();
	}
}
