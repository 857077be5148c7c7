/*
 * Moves a pooled asteroid along +x at the speed and scale Initiate rolls from its data asset. It
 * clears active and deactivates when it passes a distance limit from the world origin or hits the
 * player, so the lane pool can reuse it. While running, it shakes the camera when visible, plays
 * audio near the ship and emits gravel at random intervals. Speed and Scale return the rolled
 * values for the lane check.
 */
using UnityEngine;

public class LaneRoid : MonoBehaviour {
	public LaneRoidData info;
	public GameObject warningLine;
	public GameObject warningLineKnob;
	Transform transformcache;
	public bool active;
	float speed;
	float scale;
	float gravelTimer;
	float gravelTime;
	
	bool shake;
	float shaketimer;
	public AudioSource roidaudio;
	Vector3 movement;
	BaseEnemy hitE;

	void OnEnable() {
		transformcache = transform;
		//if null and effectstring not empty, get the effectstr
		if(info.hitEffectString != string.Empty && info.hitEffect == null) {
			info.hitEffect = EffectsController.effectscontroller.GetParticleByID(info.hitEffectString);
		}
		if(info.gravelEffectString != string.Empty && info.gravelEffect == null) {
			info.gravelEffect = EffectsController.effectscontroller.GetParticleByID(info.gravelEffectString);
		}
		if(info.calcdedistance == 0) {
			// Squared so Update can compare with sqrMagnitude. Example: width 20 plus despawn 5
			// gives 625, which is 25 units from the origin.
			info.calcdedistance = Mathf.Pow(LevelController.levelcontroller.sceneWidth + info.despawnDistance, 2);
		}
		gravelTime = Random.Range(info.minGravelEffectEmitTime, info.maxGravelEffectEmitTime);
	}

	public float Speed() {
		return speed;
	}

	public float Scale() {
		return scale;
	}

	void Update () {
		if(StoryController.controller.BusyWithStory()) {
			return;
		}

		if(shake) {
			// Scaling the timer by size makes bigger asteroids shake the camera more often.
			shaketimer += Time.deltaTime * scale;
			if(shaketimer > info.shakeFrequency) {
				EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.VibrationLight);
				shaketimer = 0;
			}
		}
		movement = new Vector3(speed * Time.deltaTime, 0, 0);
		transformcache.position += movement;
		if(info.calcdedistance < transform.position.sqrMagnitude) {
			active = false;
			gameObject.SetActive(false);
		}
		if(Vector3.Distance(transformcache.position, SetStaticShipObject.shipTransformCache.position) > info.audioPlayDistance) {
			if(roidaudio.isPlaying) {
				roidaudio.Pause();
			}
		} else {
			if(!roidaudio.isPlaying) {
				roidaudio.Play();
			}
		}
		gravelTimer += Time.deltaTime;
		if(gravelTimer > gravelTime) {
			if(info.gravelEffect != null) {
				info.gravelEffect.Emit(transformcache.position, transformcache.right, 1, true);
			}
			gravelTimer = 0;
			gravelTime = Random.Range(info.minGravelEffectEmitTime, info.maxGravelEffectEmitTime);
		}
	}

	public void Initiate(Vector3 position) {
		transformcache.position = position;
		speed = Random.Range(info.maxVelocity / 2, info.maxVelocity);
		scale = Random.Range(info.maxSize / 2, info.maxSize);
		transform.localScale = Vector3.one * scale;
		
		float length = speed / info.maxVelocity * info.maxLineLength / scale;
		warningLine.transform.localScale = new Vector3(length, 1, 1);
		warningLineKnob.transform.localScale = new Vector3( 1 / length, .5f, 1);
	}
	
	public void Activate() {
		active = true;
		gameObject.SetActive(true);
	}
	
	void OnCollisionEnter(Collision col) {
		if(col.gameObject.layer == info.playerLayer) {
			Vector3 pos = SetStaticShipObject.shipTransformCache.position;
			// Ignores the hit when the ship lies at a smaller x than the asteroid, or while the
			// story is busy.
			if(pos.x < transformcache.position.x || StoryController.controller.BusyWithStory()) {
				return;
			}
			if(info.hitEffect != null) {
				info.hitEffect.Emit(col.contacts[0].point, transformcache.forward, 1, true);
			}
			// Damage is the size-fraction curve times the speed-fraction curve times
			// maximumDamage, truncated to int. Example: curves .5 and .8 with a maximum of 50 give
			// 20.
			float temporarydamage = info.maxSizeVersusMaxDamage.Evaluate(scale / info.maxSize)
				* info.maxVelocityVersusDamage.Evaluate(speed / info.maxVelocity)
					* info.maximumDamage;
			CombatController.combatcontroller.deductHealth((int)temporarydamage, col.contacts[0].point, false);
			active = false;
			gameObject.SetActive(false);
		}
		// Enemy hits deal damage but leave the asteroid active.
		if(col.gameObject.layer == info.enemyLayer) {
			hitE = col.transform.root.GetComponent<BaseEnemy>();
			if(hitE != null) {
				float temporarydamage = info.maxSizeVersusMaxDamage.Evaluate(scale / info.maxSize)
				* info.maxVelocityVersusDamage.Evaluate(speed / info.maxVelocity)
					* info.maximumDamage;
				hitE.DoDamage(null, temporarydamage, DamageType.Normal);
			}
		}
	}
	
	void OnBecameVisible() {
		shake = true;
	}
	
	void OnBecameInvisible() {
		shake = false;
	}
}
