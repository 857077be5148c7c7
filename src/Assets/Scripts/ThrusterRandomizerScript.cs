/*
 * Switches a thruster effect on and off at random intervals through an Invoke chain that Start
 * begins and each ThrustIt call reschedules. When running, a call stops the particles and sound
 * and waits a random off time. When idle, it plays them for a random on time and starts a camera
 * shake whose last argument is that time plus two seconds.
 */
using UnityEngine;

public class ThrusterRandomizer : MonoBehaviour {

	public ParticleSystem thrusterParticles;
	public AudioSource thrusterNoise;
	public float minOn = 0f;
	public float maxOn;
	public float minOff = 0f;
	public float maxOff;

	// Use this for initialization
	void Start () {
		Invoke ("ThrustIt", Random.Range(minOff, maxOff));
	}

	void ThrustIt(){


		if (thrusterParticles.isPlaying) {
			thrusterParticles.Stop();
			thrusterNoise.Stop ();
			Invoke ("ThrustIt", Random.Range(minOff, maxOff));
		}else{

			float playTime = Random.Range (minOn, maxOn);
			
			thrusterParticles.Play();
			thrusterNoise.Play ();

			Invoke ("ThrustIt", playTime);

			EZCameraShake.CameraShakeInstance c = new EZCameraShake.CameraShakeInstance(0.2f, 10.0f, 0.2f, playTime+2);
			c.PositionInfluence = new Vector3(0, 0.15f, 0);
			c.RotationInfluence = new Vector3(1.25f, 0, 4);
			EZCameraShake.CameraShaker.Instance.Shake(c);

		}



	}

}
