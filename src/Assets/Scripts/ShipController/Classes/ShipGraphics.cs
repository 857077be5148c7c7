/*
 * Plays the ship's particle and audio effects and drives a stun flicker on the ship material.
 * Awake registers the first component as the static instance and caches the renderer's material
 * and shader property IDs. Update checks the controller's stun state each frame and sets the
 * material's emission from the stunFlicker curve. PlayStunEffect holds the stun particles on for a
 * set time. The Play orb methods each start one particle system together with its audio source.
 */
using UnityEngine;

public class ShipGraphics : MonoBehaviour {

	public ParticleSystem resourceDropOff;
	public AudioSource resourceAudio;

	public ParticleSystem fuelCollection;
	public AudioSource fuelAudio;

	public ParticleSystem repairEffects;
	public AudioSource repairAudio;

	public ParticleSystem NanobotRepair;
	public AudioSource NanobotRepairSound;

	public ParticleSystem GeneratorActivate;
	public AudioSource GeneratorActivateSound;

	public ParticleSystem OverclockActive;
	public AudioSource OverclockActiveSound;

	public GameObject hullSparkWarning;
	public GameObject hullSmokeWarning;

	public MeshRenderer shipMeshRenderer;
	private Material shipMaterial;

    [Header("Orb effects")]
    public ParticleSystem OrbBoostRegenActivate;
    public AudioSource OrbBoostRegenActivateSound;

    public ParticleSystem OrbSurgeActivate;
    public AudioSource OrbSurgeActivateSound;

    public ParticleSystem OrbPowerActivate;
    public AudioSource OrbPowerActivateSound;

    public ParticleSystem OrbHullActivate;
    public AudioSource OrbHullActivateSound;

    [Header("Stun Effect")]
    public GameObject stunParticles;
	public AnimationCurve stunFlicker;
	private int powerMatID;
	private int altPowerMatID;
	public AnimationCurve powerFlicker;
	public float maxStunTime;
	private bool stunEffectsInUse = false;
	private float lastStunpercentage;

    [Header("Teleport")]
    public ParticleSystem teleportLeave;
    public AudioSource teleportLeaveAudio;
    public ParticleSystem teleportArrive;
    public AudioSource teleportArriveAudio;

    [Header("Phase Boost")]
    public ParticleSystem phaseBoostOrigin;
    public ParticleSystem phaseBoostOriginAfterglow;
    public ParticleSystem phaseBoostArrive;
    public AudioSource phaseAudio;

    [Header("Passive Subsystems")]
    public ParticleSystem alternatorEffect;
    public ParticleSystem synthesizerEffect;

    [Header("Temporal Field")]
    public ParticleSystem temporalFieldEffect;
    public AudioSource temporalFieldAudioStart;
    public AudioSource temporalFieldAudioLoop;
    public AudioSource temporalFieldAudioEnd;

    [Header("Target Acquisition")]
    public ParticleSystem targetAcquisitionEffect;
    public AudioSource targetAcquisitionAudio;

    public static ShipGraphics instance;

	void Awake()
	{
		// A second ShipGraphics finds instance already taken and disables itself, so only the
		// first one runs Update.
		if (instance == null) instance = this;
		if (instance != this) this.enabled = false;
		// Reading .material gives this renderer its own material instance, so the SetFloat calls
		// below affect only this ship.
		shipMaterial = shipMeshRenderer.material;
		// Property IDs are looked up once here, so Update avoids a string lookup every frame.
		powerMatID = Shader.PropertyToID("_EmitPower");
		altPowerMatID = Shader.PropertyToID("_EmitAltPowr");
	}

	void Update()
	{
		// setup for power flicker
		if (ShipController.control.IsStunned())
		{
			if (!stunParticles.activeInHierarchy)
			{
				stunParticles.SetActive(true);
			}
			// grab the key time (0,1)
			lastStunpercentage = Mathf.Abs(ShipController.control.stunTime) / maxStunTime;
			shipMaterial.SetFloat(powerMatID, stunFlicker.Evaluate(lastStunpercentage));
		}else{
		
			// While a PlayStunEffect window is active, stunEffectsInUse keeps these particles from
			// being hidden here.
			if (stunParticles.activeInHierarchy && !stunEffectsInUse)
			{
				stunParticles.SetActive(false);
			}
			
			// The reset runs only when the last key was non-zero, so the material is not rewritten
			// every frame while the ship is unstunned.
			if (lastStunpercentage != 0)
			{
				lastStunpercentage = 0;
				shipMaterial.SetFloat(powerMatID, stunFlicker.Evaluate(lastStunpercentage));
			}
			
		}
		
	}

	/// <summary>
	/// Shows the stun particles now and schedules TurnOffStun after time seconds.
	/// </summary>
	public void PlayStunEffect(float time)
	{
		stunEffectsInUse = true;
		
		stunParticles.SetActive(true);
	
		Invoke ("TurnOffStun", time);
	}
	
	private void TurnOffStun()
	{
		stunParticles.SetActive(false);
	}

    public void PlayBoostOrbEffect()
    {
        OrbBoostRegenActivate.Play();
        OrbBoostRegenActivateSound.Play();
    }

    public void PlayPowerOrbEffect()
    {
        OrbPowerActivate.Play();
        OrbPowerActivateSound.Play();
    }

    public void PlayHullOrbEffect()
    {
        OrbHullActivate.Play();
        OrbHullActivateSound.Play();
    }

    public void PlaySurgeOrbEffect()
    {
        OrbSurgeActivate.Play();
        OrbSurgeActivateSound.Play();
    }
}
