/*
 * Plays a boss's visual and audio feedback: attack particles, engine and booster trails, teleport,
 * heal and blink effects, death animations, damage props, and material or shader-overlay changes.
 * It makes no gameplay decisions; the instance registers itself in the static field at Start, and
 * ShivaEndless reaches it only through that field and its public calls. Sounds go through a small
 * pool of AudioSources. Hit sparks are looked up from EffectsController by name and rate-limited
 * by per-weapon timers that Update counts down. Paired flags stop engine and damage toggles from
 * repeating their work each frame.
 */
using Pathfinding;
using System;
using UnityEngine;

public class ShivaEffects : MonoBehaviour
{
	/// <summary>
	/// Registers the singleton, then looks up each hit-spark effect by ID only when none was
	/// assigned in the Inspector and a name is set, so an Inspector reference wins over the name.
	/// </summary>
	private void Start()
	{
		ShivaEffects.instance = this;
		// One scratch block reused by AdjustDamageOverlay, so no block is allocated per call.
		this.propBlock = new MaterialPropertyBlock();
		if (this.railgunHitEffect == null && this.railgunHitEffectName != string.Empty)
		{
			this.railgunHitEffect = EffectsController.effectscontroller.GetParticleByID(this.railgunHitEffectName);
		}
		if (this.lightSaberHitEffect == null && this.lightSaberHitEffectName != string.Empty)
		{
			this.lightSaberHitEffect = EffectsController.effectscontroller.GetParticleByID(this.lightSaberHitEffectName);
		}
		if (this.scatterLaserHitEffect == null && this.scatterLaserHitEffectName != string.Empty)
		{
			this.scatterLaserHitEffect = EffectsController.effectscontroller.GetParticleByID(this.scatterLaserHitEffectName);
		}
		if (this.beamCannonHitEffect == null && this.beamCannonHitEffectName != string.Empty)
		{
			this.beamCannonHitEffect = EffectsController.effectscontroller.GetParticleByID(this.beamCannonHitEffectName);
		}
	}

	/// <summary>
	/// Counts each hit cooldown toward zero and stops once it is at or below zero, so a timer may
	/// end slightly negative, which the Emit methods treat like zero.
	/// </summary>
	private void Update()
	{
		if (this.railgunHitEffectWaitTimer > 0f)
		{
			this.railgunHitEffectWaitTimer -= Time.deltaTime;
		}
		if (this.beamCannonHitEffectWaitTimer > 0f)
		{
			this.beamCannonHitEffectWaitTimer -= Time.deltaTime;
		}
		if (this.scatterLaserHitEffectWaitTimer > 0f)
		{
			this.scatterLaserHitEffectWaitTimer -= Time.deltaTime;
		}
		if (this.lightSaberHitEffectWaitTimer > 0f)
		{
			this.lightSaberHitEffectWaitTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Uses the first idle pooled source; if every source is busy the clip is dropped, not cut in
	/// over another sound. With useMaster the dedicated source is restarted with the clip instead,
	/// replacing whatever it was playing. Randomise draws volume from 0.75–1 and pitch from 0.9–1;
	/// otherwise both are reset to 1, because a source keeps values left by an earlier randomised
	/// call.
	/// </summary>
	public void PlayAudio(AudioClip clip, bool randomise = false, bool useMaster = false)
	{
		if (useMaster)
		{
			this.masterSource.clip = clip;
			this.masterSource.Play();
			return;
		}
		for (int i = 0; i < this.audioSources.Length; i++)
		{
			if (!this.audioSources[i].isPlaying)
			{
				if (randomise)
				{
					this.audioSources[i].volume = UnityEngine.Random.Range(0.75f, 1f);
					this.audioSources[i].pitch = UnityEngine.Random.Range(0.9f, 1f);
				}
				else
				{
					this.audioSources[i].volume = 1f;
					this.audioSources[i].pitch = 1f;
				}
				this.audioSources[i].clip = clip;
				this.audioSources[i].Play();
				break;
			}
		}
	}

	/// <summary>
	/// Unparents the out effect so it no longer follows its parent, then moves it to the in
	/// effect's position and plays it there.
	/// </summary>
	public void TeleportOut()
	{
		if (this.teleportOutEffect.transform.parent != null)
		{
			this.teleportOutEffect.transform.SetParent(null);
		}
		this.teleportOutEffect.transform.position = this.teleportInEffect.transform.position;
		this.teleportOutEffect.Play();
	}

	public void TeleportIn()
	{
		this.PlayAudio(this.teleportClip, false, false);
		this.teleportInEffect.Play();
	}

	public void Heal()
	{
		this.healEffect.Play();
		this.PlayAudio(this.healEffect1Clip, false, false);
	}

	public void HealMajor()
	{
		this.healFranticEffect.Play();
		this.PlayAudio(this.healEffect2Clip, false, false);
	}

	/// <summary>
	/// ShivaEndless.Update calls this or DeactivateEngines every frame; the enginesRunning guard
	/// turns every call after the first into a no-op.
	/// </summary>
	public void ActivateEngines()
	{
		if (this.enginesRunning)
		{
			return;
		}
		for (int i = 0; i < this.normalEngines.Length; i++)
		{
			this.normalEngines[i].Play();
		}
		this.enginesRunning = true;
	}

	/// <summary>
	/// The boost clip plays only when the boosters switch on, so repeated FireRamBlink calls don't
	/// stack sounds. DeactivateBoosters clears the flag.
	/// </summary>
	public void ActivateBoosters()
	{
		if (this.boostRunning)
		{
			return;
		}
		for (int i = 0; i < this.boostEngines.Length; i++)
		{
			this.boostEngines[i].Play();
		}
		this.PlayAudio(this.boostClip, false, false);
		this.boostRunning = true;
	}

	public void DeactivateEngines()
	{
		if (!this.enginesRunning)
		{
			return;
		}
		for (int i = 0; i < this.normalEngines.Length; i++)
		{
			this.normalEngines[i].Stop();
		}
		this.enginesRunning = false;
	}

	public void DeactivateBoosters()
	{
		if (!this.boostRunning)
		{
			return;
		}
		for (int i = 0; i < this.boostEngines.Length; i++)
		{
			this.boostEngines[i].Stop();
		}
		this.boostRunning = false;
	}

	/// <summary>
	/// Switches on one random inactive damage prop and returns whether it did. It first rescans
	/// every prop and returns false if all are active, which also covers an empty array. The random
	/// pick gets only 20 tries, so it can fail while props are still free: with 10 props and 9
	/// active, each try has a 1/10 chance, and all 20 miss about 12% of the time. ShivaEndless
	/// counts only successes, so it simply tries again next frame.
	/// </summary>
	public bool IncreaseDamageEffects()
	{
		if (this.fullDamageApplied)
		{
			return false;
		}
		this.fullDamageApplied = true;
		for (int i = 0; i < this.damageEffects.Length; i++)
		{
			if (!this.damageEffects[i].activeSelf)
			{
				this.fullDamageApplied = false;
			}
		}
		if (this.fullDamageApplied)
		{
			return false;
		}
		bool flag = false;
		int num = 20;
		while (!flag && num > 0)
		{
			num--;
			int num2 = UnityEngine.Random.Range(0, this.damageEffects.Length);
			if (!this.damageEffects[num2].activeSelf)
			{
				this.damageEffects[num2].SetActive(true);
				flag = true;
			}
		}
		// Once a prop is on, the ship is no longer undamaged, so this flag is cleared and
		// DecreaseDamageEffects scans again.
		if (flag)
		{
			this.noDamageApplied = false;
		}
		return flag;
	}

	/// <summary>
	/// Mirror of IncreaseDamageEffects: it switches off one random active prop within 20 tries. It
	/// returns false when none are active or the array is empty, and clears fullDamageApplied on
	/// success.
	/// </summary>
	public bool DecreaseDamageEffects()
	{
		if (this.noDamageApplied)
		{
			return false;
		}
		this.noDamageApplied = true;
		for (int i = 0; i < this.damageEffects.Length; i++)
		{
			if (this.damageEffects[i].activeSelf)
			{
				this.noDamageApplied = false;
			}
		}
		if (this.noDamageApplied)
		{
			return false;
		}
		bool flag = false;
		int num = 20;
		while (!flag && num > 0)
		{
			num--;
			int num2 = UnityEngine.Random.Range(0, this.damageEffects.Length);
			if (this.damageEffects[num2].activeSelf)
			{
				this.damageEffects[num2].SetActive(false);
				flag = true;
			}
		}
		if (flag)
		{
			this.fullDamageApplied = false;
		}
		return flag;
	}

	/// <summary>
	/// Reads each renderer's existing block before writing, so other per-renderer properties
	/// survive. ShivaEndless passes 1 - health/startHealth, so a quarter of starting health gives
	/// 0.75. No clamping is applied here. The block stays on the renderer when SwapMaterial changes
	/// its material.
	/// </summary>
	public void AdjustDamageOverlay(float newAmount)
	{
		for (int i = 0; i < this.meshes.Length; i++)
		{
			this.meshes[i].GetPropertyBlock(this.propBlock);
			this.propBlock.SetFloat(this.damageVarName, newAmount);
			this.meshes[i].SetPropertyBlock(this.propBlock);
		}
	}

	/// <summary>
	/// The int overload of Random.Range excludes the upper bound, so every index is valid; an empty
	/// clip array makes the index call throw.
	/// </summary>
	public void TakeDamage()
	{
		this.animController.SetTrigger(this.protectAnim);
		this.PlayAudio(this.damageTakenClip[UnityEngine.Random.Range(0, this.damageTakenClip.Length)], false, false);
	}

	private void ResetProtect()
	{
		this.animController.ResetTrigger(this.protectAnim);
	}

	/// <summary>
	/// Maps one of five exact, case-sensitive skin names to a material and assigns it to every
	/// mesh. A null or unknown name leaves the current materials untouched.
	/// </summary>
	public void SwapMaterial(string newMaterial)
	{
		Material material = null;
		if (newMaterial != null)
		{
			if (!(newMaterial == "normal"))
			{
				if (!(newMaterial == "red"))
				{
					if (!(newMaterial == "damaged"))
					{
						if (!(newMaterial == "purple"))
						{
							if (newMaterial == "gold")
							{
								material = this.shivaGoldMat;
							}
						}
						else
						{
							material = this.shivaPurpleMat;
						}
					}
					else
					{
						material = this.shivaDamagedMat;
					}
				}
				else
				{
					material = this.shivaRedMat;
				}
			}
			else
			{
				material = this.shivaNormalMat;
			}
		}
		if (material != null)
		{
			for (int i = 0; i < this.meshes.Length; i++)
			{
				this.meshes[i].material = material;
			}
		}
	}

	public void FireCannon1()
	{
		this.animController.SetTrigger(this.fireCannon1Anim);
	}

	public void FireCannon2()
	{
		this.animController.SetTrigger(this.fireCannon2Anim);
	}

	/// <summary>
	/// The death sounds use the master source, so a busy pool cannot drop them.
	/// </summary>
	public void StageDeath()
	{
		this.PlayAudio(this.stageDeathClip, false, true);
	}

	public void EndDeath()
	{
		this.animController.SetTrigger(this.deathAnim);
		this.PlayAudio(this.endDeathClip, false, true);
	}

	public void FinalDeath()
	{
		this.animController.SetTrigger(this.finalDeathAnim);
		this.PlayAudio(this.finalDeathClip, false, true);
	}

	/// <summary>
	/// The ram blink starts the booster trails; ShivaEndless.StopBoostin later stops them.
	/// </summary>
	public void FireRamBlink()
	{
		this.PlayAudio(this.ramBlinkClip, true, false);
		this.ActivateBoosters();
	}

	/// <summary>
	/// Only indices 0 and 1 of the muzzle arrays are played, here and in the other rocket, mine and
	/// stun methods, so each array needs at least two entries.
	/// </summary>
	public void FireDumbfire()
	{
		this.animController.SetTrigger(this.fireCannon2Anim);
		this.PlayAudio(this.dumbfireRocketsClip, true, false);
		this.dumbfireRocketsMuzzleEffects[0].Play();
		this.dumbfireRocketsMuzzleEffects[1].Play();
	}

	public void FireHomers()
	{
		this.animController.SetTrigger(this.fireCannon1Anim);
		this.PlayAudio(this.homingRocketsClip, true, false);
		this.homingRocketsMuzzleEffects[0].Play();
		this.homingRocketsMuzzleEffects[1].Play();
	}

	public void FireMines()
	{
		this.animController.SetTrigger(this.fireCannon1Anim);
		this.PlayAudio(this.deployMinesClip, true, false);
		this.deployMinesEffects[0].Play();
		this.deployMinesEffects[1].Play();
	}

	public void FireStun()
	{
		this.animController.SetTrigger(this.fireCannon1Anim);
		this.PlayAudio(this.stunCannonClip, true, false);
		this.stunCannonMuzzleEffects[0].Play();
		this.stunCannonMuzzleEffects[1].Play();
	}

	/// <summary>
	/// The animation trigger fires on every call. Sound and effects start only if effect 0 is not
	/// already playing, so repeated calls keep the effect running instead of restarting it.
	/// </summary>
	public void FireFlamethrowers()
	{
		this.animController.SetTrigger(this.fireCannon2Anim);
		if (!this.lightSaberEffects[0].isPlaying)
		{
			this.PlayAudio(this.lightSaberStartClip, true, false);
			this.lightSaberEffects[0].Play();
			this.lightSaberEffects[1].Play();
		}
	}

	/// <summary>
	/// Emits at most one particle per lightSaberHitEffectWait. With the default 0.05 s and a call
	/// every frame at 60 fps, about every third or fourth frame emits. The beam, scatter and
	/// railgun versions work the same way on their own timers.
	/// </summary>
	public void EmitFlamethrowerHitEffect(Vector3 point, Vector3 forward)
	{
		if (this.lightSaberHitEffectWaitTimer <= 0f)
		{
			this.lightSaberHitEffect.Emit(point, forward, 1, true);
			this.lightSaberHitEffectWaitTimer = this.lightSaberHitEffectWait;
		}
	}

	public void FireBeamCannon()
	{
		if (!this.beamCannonEffect.isPlaying)
		{
			this.PlayAudio(this.beamCannonClip, true, false);
			this.beamCannonEffect.Play();
		}
	}

	public void EmitBeamCannonHitEffect(Vector3 point, Vector3 forward)
	{
		if (this.beamCannonHitEffectWaitTimer <= 0f)
		{
			this.beamCannonHitEffect.Emit(point, forward, 1, true);
			this.beamCannonHitEffectWaitTimer = this.beamCannonHitEffectWait;
		}
	}

	/// <summary>
	/// Only the first muzzle effect is checked, but all of them are started together.
	/// </summary>
	public void FireScatterLaser()
	{
		if (!this.scatterLaserMuzzleEffects[0].isPlaying)
		{
			this.PlayAudio(this.scatterLaserClip, true, false);
			for (int i = 0; i < this.scatterLaserMuzzleEffects.Length; i++)
			{
				this.scatterLaserMuzzleEffects[i].Play();
			}
		}
	}

	/// <summary>
	/// Plays the scatter sound without touching the muzzle effects, so the sound can repeat while
	/// they still run.
	/// </summary>
	public void FireScatterAudio()
	{
		this.PlayAudio(this.scatterLaserClip, true, false);
	}

	public void EmitScatterLaserHitEffect(Vector3 point, Vector3 forward)
	{
		if (this.scatterLaserHitEffectWaitTimer <= 0f)
		{
			this.scatterLaserHitEffect.Emit(point, forward, 1, true);
			this.scatterLaserHitEffectWaitTimer = this.scatterLaserHitEffectWait;
		}
	}

	/// <summary>
	/// Unlike the other weapons, this has no isPlaying guard and plays no sound;
	/// FireRailgunLaserpointer plays railgunClip.
	/// </summary>
	public void FireRailgun()
	{
		this.railgunEffect.Play();
	}

	public void FireRailgunLaserpointer()
	{
		if (!this.laserPointerMuzzleEffect.isPlaying)
		{
			this.PlayAudio(this.railgunClip, false, false);
			this.laserPointerMuzzleEffect.Play();
		}
	}

	public void EmitRailgunHitEffect(Vector3 point, Vector3 forward)
	{
		if (this.railgunHitEffectWaitTimer <= 0f)
		{
			this.railgunHitEffect.Emit(point, forward, 1, true);
			this.railgunHitEffectWaitTimer = this.railgunHitEffectWait;
		}
	}

	public void FireShivaStrike()
	{
		if (!this.missileStrikeEffect.isPlaying)
		{
			this.PlayAudio(this.missileStrikeClip, false, false);
			this.missileStrikeEffect.Play();
		}
	}

	public void FireSpawnBeacon()
	{
		if (!this.beaconEffect.isPlaying)
		{
			this.PlayAudio(this.beaconClip, false, false);
			this.beaconEffect.Play();
		}
	}

	public void FireSpawnTurret()
	{
		if (!this.deployTurretEffect.isPlaying)
		{
			this.PlayAudio(this.deployTurretClip, false, false);
			this.deployTurretEffect.Play();
		}
	}

	public void FireSpawnDudes()
	{
		if (!this.spawnEffect.isPlaying)
		{
			this.PlayAudio(this.spawnEnemiesClip, false, false);
			this.spawnEffect.Play();
		}
	}

	/// <summary>
	/// Unparents the departure effect at the start point, aims it at the destination, and gives the
	/// afterglow the start's facing. The arrival effect plays wherever it already sits.
	/// </summary>
	public void Blink(Transform from, Transform to)
	{
		this.PlayAudio(this.blinkClip, false, false);
		if (this.blinkFromEffect.transform.parent != null)
		{
			this.blinkFromEffect.transform.SetParent(null);
		}
		this.blinkFromEffect.transform.position = from.position;
		this.blinkFromEffect.transform.LookAt(to.position, Vector3.up);
		this.blinkFromAfterGlowEffect.transform.forward = from.forward;
		this.blinkFromEffect.Play();
		this.blinkToEffect.Play();
	}

	/// <summary>
	/// Assigned in Start; nothing is reachable through it before that.
	/// </summary>
	public static ShivaEffects instance;

	/// <summary>
	/// PlayAudio searches this pool in order, so its size caps how many sounds overlap.
	/// </summary>
	[Header("Main Audio")]
	public AudioSource[] audioSources;

	public AudioSource masterSource;

	public AudioClip teleportClip;

	public AudioClip healEffect1Clip;

	public AudioClip healEffect2Clip;

	public AudioClip[] damageTakenClip;

	public AudioClip stageDeathClip;

	public AudioClip endDeathClip;

	public AudioClip finalDeathClip;

	public AudioClip boostClip;

	[Header("Animations")]
	public Animator animController;

	public string protectAnim;

	public string deathAnim;

	public string finalDeathAnim;

	public string fireCannon1Anim;

	public string fireCannon2Anim;

	private bool protectActive;

	[Header("Meshes")]
	public Renderer[] meshes;

	public Material shivaNormalMat;

	public Material shivaRedMat;

	public Material shivaDamagedMat;

	public Material shivaPurpleMat;

	public Material shivaGoldMat;

	public string damageVarName = "_OverlayStrength";

	public string emitAmountVarName = "_EmitAmount";

	private MaterialPropertyBlock propBlock;

	[Header("Engines")]
	public ParticleSystem[] normalEngines;

	public ParticleSystem[] boostEngines;

	/// <summary>
	/// Record whether the trail systems were started, so the per-frame calls only act on a change.
	/// </summary>
	private bool enginesRunning;

	private bool boostRunning;

	[Header("Damage effects")]
	public GameObject[] damageEffects;

	/// <summary>
	/// Cached result meaning every prop is on. IncreaseDamageEffects sets it after a scan, and a
	/// successful decrease clears it.
	/// </summary>
	[HideInInspector]
	public bool fullDamageApplied;

	/// <summary>
	/// Starts true and is cleared by the first successful increase.
	/// </summary>
	[HideInInspector]
	public bool noDamageApplied = true;

	[Header("Ship effects")]
	public ParticleSystem teleportOutEffect;

	public ParticleSystem teleportInEffect;

	public ParticleSystem healEffect;

	public ParticleSystem healFranticEffect;

	[Header("Railgun")]
	public AudioClip railgunClip;

	public ParticleSystem railgunEffect;

	public string railgunHitEffectName;

	/// <summary>
	/// Minimum seconds between railgun hit particles.
	/// </summary>
	public float railgunHitEffectWait = 0.05f;

	/// <summary>
	/// Counted down in Update; at zero or below, the next hit may emit.
	/// </summary>
	private float railgunHitEffectWaitTimer;

	private EffectsItem railgunHitEffect;

	public ParticleSystem laserPointerMuzzleEffect;

	[Header("Lightsabers")]
	public AudioClip lightSaberStartClip;

	public ParticleSystem[] lightSaberEffects;

	public string lightSaberHitEffectName;

	public float lightSaberHitEffectWait = 0.05f;

	private float lightSaberHitEffectWaitTimer;

	private EffectsItem lightSaberHitEffect;

	[Header("Scatter laser")]
	public AudioClip scatterLaserClip;

	public ParticleSystem[] scatterLaserMuzzleEffects;

	public string scatterLaserHitEffectName;

	public float scatterLaserHitEffectWait = 0.05f;

	private float scatterLaserHitEffectWaitTimer;

	private EffectsItem scatterLaserHitEffect;

	[Header("Stun cannon")]
	public AudioClip stunCannonClip;

	public ParticleSystem[] stunCannonMuzzleEffects;

	[Header("Homing rockets")]
	public AudioClip homingRocketsClip;

	public ParticleSystem[] homingRocketsMuzzleEffects;

	[Header("Dumbfire rockets")]
	public AudioClip dumbfireRocketsClip;

	public ParticleSystem[] dumbfireRocketsMuzzleEffects;

	[Header("Beam cannon")]
	public AudioClip beamCannonClip;

	public ParticleSystem beamCannonEffect;

	public string beamCannonHitEffectName;

	public float beamCannonHitEffectWait = 0.05f;

	private float beamCannonHitEffectWaitTimer;

	private EffectsItem beamCannonHitEffect;

	[Header("Ram blink")]
	public AudioClip ramBlinkClip;

	[Header("Spawn enemies")]
	public AudioClip spawnEnemiesClip;

	public ParticleSystem spawnEffect;

	[Header("Main blink")]
	public AudioClip blinkClip;

	public ParticleSystem blinkFromEffect;

	public ParticleSystem blinkFromAfterGlowEffect;

	public ParticleSystem blinkToEffect;

	[Header("Deploy mines")]
	public AudioClip deployMinesClip;

	public ParticleSystem[] deployMinesEffects;

	[Header("Deploy turret")]
	public AudioClip deployTurretClip;

	public ParticleSystem deployTurretEffect;

	[Header("Missile strike")]
	public AudioClip missileStrikeClip;

	public ParticleSystem missileStrikeEffect;

	[Header("Spawn swarm")]
	public AudioClip beaconClip;

	public ParticleSystem beaconEffect;
}
