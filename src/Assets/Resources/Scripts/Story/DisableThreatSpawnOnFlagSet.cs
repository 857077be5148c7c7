using UnityEngine;

public class DisableThreatSpawnOnFlagSet : BaseFlagWatcher 
{

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	void Update () 
	{
		base.Update();
		if (spent)
		{
			FindObjectOfType<ThreatSpawn>().blockSpawn = true;
			gameObject.SetActive(false);
		}
	}

}
