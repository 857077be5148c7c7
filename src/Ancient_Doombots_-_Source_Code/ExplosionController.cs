/*
 * Shakes the camera with the explosion preset every time this object becomes enabled.
 */
using UnityEngine;
using EZCameraShake;

public class ExplosionController : MonoBehaviour {


	void Start () {
	
	}

	void OnEnable()
	{
		EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.Explosion);
	}

}
