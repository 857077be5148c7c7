/*
 * Runs a boss that rises to launch enemy waves. Nothing happens until the start-battle story flag
 * is set. While the boss is lowered, a timer fills when the player is within
 * playerDistanceForTimer, at a rate scaled by a health curve. Once it is full, each frame has a
 * random chance to begin a raise: a warning delay, then a lift of raiseHeight over raiseTime with
 * kill-on-touch enabled. While up, the boss spawns enemies for spawnTime, then lowers over
 * lowerTime and reactivates the popup. The spawningShips and upState flags hold the state. On
 * death, the music returns to ambient and boss mode is cleared.
 */
using UnityEngine;

public class Poseidon : MonoBehaviour {

	[System.Serializable]
	public struct SpawnWaves {
		/// <summary>
		/// SpawnEnemies picks the first entry whose percentageHealth is below the current health
		/// percent, or the last entry if none is.
		/// </summary>
		public float percentageHealth;

		[System.Serializable]
		public class WaveInfo {
			public EnemyTypes enemyType;
			public bool bossWave;
			public float quantityPerSecond;
			/// <summary>
			/// Fractional build-up of enemies; each whole unit becomes one spawn.
			/// </summary>
			[HideInInspector]
			public float curQuantity;
		}

		public WaveInfo[] waves;
	}

	[Header("Spawn Enemy Ships Control")]
	public AudioSource raiseLowerAudio;
	public AudioClip raiseAudioClip;
	public AudioClip lowerAudioClip;

	public AnimationCurve healthDesperationCurve;

	public ItemHealthManager healthController;

	private float minSpawnTimer;
	public float minSpawnTime = 120f;

	public float chanceToOccur = 0.002f;

	public float raiseDelayTime;
	private float raiseDelayTimer;

	public float raiseHeight;
	public float raiseTime = 4f;
	private float raiseTimer;

	public float lowerTime = 4f;
	private float lowerTimer;

	public float spawnTimer;
	public float spawnTime = 20f;

	private bool calcSpawn;

	public bool spawningShips;
	private bool upState;

	public Transform shipTransform;
	private float startingY;

	public ParticleSystem raiseParticles;
	public ParticleSystem lowerParticles;

	public GameObject collisionWarner;
	public KillPlayerOnTouch killScript;
	public float playerDistanceForTimer;

	[Header("Popup Stuff")]
	public BossPopupManager popupManager;
	private Transform transformcache;

	[Header("Enemy Spawns")]
	public float launchForce;
	public string launchEffectTag;
	private EffectsItem launchEffect;

	public Transform[] spawnPoints;

	public SpawnWaves[] wavePoints;
	private int spawnPosition;

	public bool startBattle;
	
	[Header("Start Battle control")]
	public string startBattleFlagString;
	private StoryFlag startBattleFlag;

	private EffectsItem warpInEffect;

	public string warpInEffectString = "poseidonteleport";
	// Use this for initialization
	void Start () {
		// Kill-on-touch is enabled only while the boss is rising.
		killScript.enabled = false;

		transformcache = transform;

		// The lowered resting height; raising and lowering interpolate between this and startingY
		// + raiseHeight.
		startingY = shipTransform.localPosition.y;

		if (launchEffectTag != null) {
			launchEffect = EffectsController.effectscontroller.GetParticleByID(launchEffectTag);
		}

		startBattleFlag = StoryController.controller.findFlagByTag (startBattleFlagString);

		warpInEffect = EffectsController.effectscontroller.GetParticleByID (warpInEffectString);
		if (warpInEffect != null) {
			warpInEffect.Emit (transform.position, transform.right * -1f, 1, true);
		}


		AudioController.music.StartBossMode();
	}
	
	// Update is called once per frame
	void Update () {
		// Health handling stays off until the battle starts.
		if (!startBattle) {
			if (startBattleFlag != null && startBattleFlag.set) {
				startBattle = true;

				popupManager.Activate();
				healthController.enabled = true;
				AudioController.music.StartBossModeAudio ();
				CombatController.combatcontroller.bossMode = true;
			}
		} else {
			vcache = SetStaticShipObject.shipTransformCache.position - transformcache.position;

			if (!healthController.dead) {
				if (!spawningShips && !upState) {
					if (minSpawnTimer < minSpawnTime) {
						if (vcache.magnitude < playerDistanceForTimer) {
							// If the curve returns 2 at the current health, the timer fills twice
							// as fast.
							minSpawnTimer += Time.deltaTime * healthDesperationCurve.Evaluate (healthController.HealthPercent ());
						}
					} else {
						// The chance is per frame. At 0.002 and 60 fps, a raise starts after about
						// 500 frames, roughly 8.3 s, on average.
						if (Random.value < chanceToOccur) {
							raiseDelayTimer = 0f;

							spawningShips = true;
							upState = false;
							popupManager.Deactivate();
						}
					}
				} else if (!spawningShips && upState) {
					if (lowerParticles != null && !lowerParticles.isPlaying) {
						lowerParticles.Play ();
					}

					if (raiseLowerAudio != null && lowerAudioClip != null && !raiseLowerAudio.isPlaying) {
						raiseLowerAudio.clip = lowerAudioClip;
						raiseLowerAudio.Play ();
					}

					lowerTimer += Time.deltaTime;

					float perc = Mathf.Clamp (lowerTimer / lowerTime, 0, 1);

					shipTransform.localPosition = new Vector3 (shipTransform.localPosition.x, Mathf.Lerp (startingY + raiseHeight, startingY, perc), shipTransform.localPosition.z);

					// perc is clamped, so it reaches exactly 1 and this branch ends the lowering.
					if (perc == 1) {
						upState = false;
						minSpawnTimer = 0f;

						popupManager.Activate();
					}
				} else if (spawningShips && !upState) {
					// Warning phase: collisionWarner is shown for raiseDelayTime before the boss
					// moves.
					if (raiseDelayTimer < raiseDelayTime) {
						raiseDelayTimer += Time.deltaTime;

						if (!collisionWarner.activeInHierarchy) {
							collisionWarner.SetActive (true);
						}

						// Held at 0 so the lift starts from the bottom once the delay ends.
						raiseTimer = 0;

						if (raiseLowerAudio != null && raiseAudioClip != null && !raiseLowerAudio.isPlaying) {
							raiseLowerAudio.clip = raiseAudioClip;
							raiseLowerAudio.Play ();
						}
					} else {
						if (collisionWarner.activeInHierarchy) {
							collisionWarner.SetActive (false);
						}

						if (raiseParticles != null && !raiseParticles.isPlaying) {
							raiseParticles.Play ();
						}

						if (!killScript.enabled) {
							killScript.enabled = true;
						}

						raiseTimer += Time.deltaTime;

						float perc = Mathf.Clamp (raiseTimer / raiseTime, 0f, 1f);
		
						shipTransform.localPosition = new Vector3 (shipTransform.localPosition.x, Mathf.Lerp (startingY, startingY + raiseHeight, perc), shipTransform.localPosition.z);

						if (perc == 1) {
							upState = true;
							spawnTimer = 0f;
							// Clearing calcSpawn makes SpawnEnemies choose the wave again for this
							// raise, based on the current health.
							calcSpawn = false;
						}
					}
				} else {
					if (killScript.enabled) {
						killScript.enabled = false;
					}

					if (raiseParticles != null && raiseParticles.isPlaying) {
						raiseParticles.Stop ();
					}

					spawnTimer += Time.deltaTime;

					if (spawnTimer > spawnTime) {
						spawningShips = false;

						lowerTimer = 0f;
					} else {
						SpawnEnemies ();
					}
				}
			} else {
				// This runs every frame after death, but the music is switched only once because
				// of the playing check.
				if (AudioController.music.isBossModePlaying ()) {
					AudioController.music.SetMusic ("ambient", false, null);
				}

				CombatController.combatcontroller.bossMode = false;
			}
		}
	}

	private void SpawnEnemies () {
		if (!calcSpawn) {
			for (int i = 0; i < wavePoints.Length; i++) {
				// For entries of 0.75, 0.5 and 0 at health 0.6, the first test fails and the
				// second entry is chosen. At health 0.3 the last entry is chosen.
				if (wavePoints [i].percentageHealth < healthController.HealthPercent () || i == wavePoints.Length - 1) {
					// SpawnWaves is a struct, so this copies it, but its waves array and the
					// WaveInfo objects in it are shared, so curQuantity builds up in the
					// originals.
					curwave = wavePoints [i];

					break;
				}
			}

			calcSpawn = true;
		}

		for (int i = 0; i < curwave.waves.Length; i++) {
			// At 0.5 per second, one enemy of this type comes about every 2 s. Each entry spawns
			// at most one enemy per frame.
			curwave.waves [i].curQuantity += Time.deltaTime * curwave.waves [i].quantityPerSecond;
			
			if (curwave.waves [i].curQuantity > 1f) {
				// The index advances before use and is shared across entries, so spawn points are
				// used in turn starting from index 1.
				curSpawnpoint++;

				if (curSpawnpoint >= spawnPoints.Length) {
					curSpawnpoint = 0;
				}

				// The unit is used up even when no enemy is returned.
				curwave.waves [i].curQuantity--;
				spawnee = ThreatSpawn.spawncontrol.RequestEnemy (curwave.waves [i].enemyType, curwave.waves [i].bossWave);
		
				if (spawnee != null) {
					spawnpos = spawnPoints [curSpawnpoint].position;
					// Enemies are always placed at height 0, whatever the height of the spawn
					// point.
					spawnpos.y = 0f;

					spawnee.Spawn (spawnpos);
					spawnee.threatWave = null;

					if (launchEffect != null) {
						launchEffect.Emit (spawnpos, spawnPoints [curSpawnpoint].forward, 1, true);
					}

					spawnee.ApplyForce(launchForce, spawnPoints [curSpawnpoint].forward);
				}
			}
		}

	}

	private SpawnWaves curwave;
	private int curSpawnpoint;
	private BaseEnemy spawnee;
	private Vector3 spawnpos;

	private Vector3 vcache;
}
