using UnityEngine;
using System;

/// <summary>
/// This class is a helper class to manual launch waves. The keycodes and items located in it are for debugging
/// </summary>
public class WaveLauncher : MonoBehaviour {

    public WaveToBeLaunched[] waveControl;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	  foreach(WaveToBeLaunched nextWave in waveControl)
        {
            if (Input.GetKeyDown(nextWave.keyCodeRef))
            {
                ThreatSpawn.spawncontrol.waves[nextWave.waveIndex].waveTimer = ThreatSpawn.spawncontrol.waves[nextWave.waveIndex].waveTime + 1;
            }
        }
	}
}

[System.Serializable]
public class WaveToBeLaunched
{
    public int waveIndex;
    public KeyCode keyCodeRef;
}
