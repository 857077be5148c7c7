using UnityEngine;

public class SetFlagOnAsteroidExplosion : BaseFlagWatcher {
	Asteroid assteroid;
	public bool setFlagToOnDeath;

	// Use this for initialization
	void Start () {
		base.Start();
		assteroid = GetComponent<Asteroid>();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if(assteroid.health <= 0 && !spent) {
			flagCache.set = setFlagToOnDeath;
			spent = true;
		}
	}
}
