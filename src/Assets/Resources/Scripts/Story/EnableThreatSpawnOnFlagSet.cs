using UnityEngine;

public class EnableThreatSpawnOnFlagSet : BaseFlagWatcher {

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			FindObjectOfType<ThreatSpawn>().blockSpawn = false;
			gameObject.SetActive(false);
		}
	}
}
