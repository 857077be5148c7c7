/*
 * After the base watcher reports spent, fades the particle field's alpha from startAlpha to
 * endAlpha over lerpTime seconds. Past that, it hides the field if asked and always deactivates
 * itself.
 */
using UnityEngine;

public class LerpFogOnFlagSet : BaseFlagWatcher {
	public PAParticleField target;
	public float startAlpha;
	public float endAlpha;
	public float lerpTime;
	float time;
	public bool disableFogOnFinish;
	Color tarcol;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if(spent) {
			time += Time.deltaTime;
			tarcol = target.color;
			tarcol.a = Mathf.Lerp(startAlpha, endAlpha, time / lerpTime);
			target.color = tarcol;
			if(time > lerpTime) {
				if(disableFogOnFinish)
				target.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
		}
	}
}
