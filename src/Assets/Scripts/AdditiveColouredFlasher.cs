/*
 * Makes a renderer's material flicker by easing its "_TextureAlpha" float toward a random target
 * intensity. Whenever a random countdown runs out, it picks a new target and a new countdown. On
 * the frame that picks them, the material is not written.
 */
using UnityEngine;

public class AdditiveColouredFlasher : MonoBehaviour {
	[Range(0,1)]
	public float flickerFrequencyMin;
	[Range(0,1)]
	public float flickerFrequencyMax;
	[Range(0,1)]
	public float flickerIntensityMin;
	[Range(0,1)]
	public float flickerIntensityMax;

	private Material mat;
	private float flickerCountdown;
	private float newFlickerIntensity;
	private float previousFlickerIntensity;
	private float currentFlickerIntensity;

	// Use this for initialization
	void Start () {
		mat = GetComponent<Renderer> ().material;
		flickerCountdown = 0;
	}

	void Update() {
		if (flickerCountdown <= 0) {
			flickerCountdown = Random.Range (flickerFrequencyMin, flickerFrequencyMax);
			previousFlickerIntensity = newFlickerIntensity;
			newFlickerIntensity = Random.Range (flickerIntensityMin, flickerIntensityMax);
		} else {
			flickerCountdown -= Time.deltaTime;
			// The blend factor is deltaTime times the remaining countdown, so the easing slows as
			// the countdown nears zero. With 0.5 s left at 60 fps, about 0.8% of the gap closes
			// per frame.
			currentFlickerIntensity = Mathf.Lerp (currentFlickerIntensity, newFlickerIntensity, Time.deltaTime * flickerCountdown);

			mat.SetFloat("_TextureAlpha", currentFlickerIntensity);
		}
	}
}
