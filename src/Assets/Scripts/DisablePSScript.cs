/*
 * Deactivates its own GameObject once the attached ParticleSystem is no longer alive. It checks
 * only once every CheckEveryXFrames + 1 frames.
 */
using UnityEngine;

public class DisableInactivePS : MonoBehaviour {
	ParticleSystem pa;
	int FrameCount;
	public int CheckEveryXFrames = 600;

	void Start () {
		pa = GetComponent<ParticleSystem>();
	}
	
	void Update () {
		FrameCount++;
		if (FrameCount > CheckEveryXFrames) {
			if (!pa.IsAlive()) {
				gameObject.SetActive (false);
			}
			FrameCount = 0;
		}
			
	}
}
