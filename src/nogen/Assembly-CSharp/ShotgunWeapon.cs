/*
 * Plays the shotgun blast. Each Activate re-reads the ship's shotgun level to pick that level's
 * particle system and sound, shakes the camera with the tiny explosion preset, then plays the
 * particles and any sound.
 */
using EZCameraShake;
using UnityEngine;

public class ShotgunWeapon : MonoBehaviour
{
	[Header("Level One")]
	public ParticleSystem level1;

	public AudioSource level1Sound;

	[Header("Level Two")]
	public ParticleSystem level2;

	public AudioSource level2Sound;

	[Header("Level Tree")]
	public ParticleSystem level3;

	public AudioSource level3Sound;

	private ParticleSystem curPart;

	private AudioSource curSound;

	private float curDamage;

	private void Start()
	{
		CheckWeapon();
	}

	private void CheckWeapon()
	{
		// Levels outside 1 to 3 keep the previous choice.
		switch (ShipController.control.shotGunLevel)
		{
		case 1:
			curPart = level1;
			curSound = level1Sound;
			break;
		case 2:
			curPart = level2;
			curSound = level2Sound;
			break;
		case 3:
			curPart = level3;
			curSound = level3Sound;
			break;
		}
	}

	public void Activate()
	{
		CheckWeapon();
		CameraShaker.Instance.Shake(CameraShakePresets.ExplosionTiny);
		curPart.Play();
		if (curSound != null)
		{
			curSound.Play();
		}
	}
}
