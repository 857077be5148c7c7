using UnityEngine;
/// <summary>
/// This class turns engines on and off. Add it to the base various cosmetic versions of the player ship.
/// It will run the engine noises ONLY if at least one of the particles is on.
/// </summary>
public class BaseEngineTrail : MonoBehaviour {
    public ParticleSystem[] mainEngineParticles;
    public AudioSource engineNoise;
    private bool mainEngineOn;

    private float audioActiveVolume;
    private float audioStopTimer;
    public float audioStopTime;
    
    public bool cleared = false;
    


    void Start()
    {
        this.audioActiveVolume = engineNoise.volume;
    }

    private void Update()
    {
        if (mainEngineOn && !ShipController.control.isMainMenu) {
            if (!engineNoise.isPlaying || engineNoise.volume < audioActiveVolume) {
                engineNoise.Play ();
                engineNoise.volume = audioActiveVolume;
                audioStopTimer = 0f;
            }
        } else {
            if (engineNoise.isPlaying) {
                audioStopTimer += Time.deltaTime;
                engineNoise.volume = Mathf.Lerp (audioActiveVolume, 0f, audioStopTimer / audioStopTime);
                if (audioStopTimer > audioStopTime) {
                    engineNoise.Stop ();
                }
            }
        }
    }

    public void TurnOffMainEngineParticles(){
        for (int k = 0; k < mainEngineParticles.Length; k++) {
            mainEngineParticles [k].Stop ();
        }
        mainEngineOn = false;
    }


    public void TurnOnMainEngineParticles(){
        for (int k = 0; k < mainEngineParticles.Length; k++) {
            mainEngineParticles[k].Play();
        }
        mainEngineOn = true;
    }

    public void TurnOnMainEngineParticlesPreview()
    {
        for (int k = 0; k < mainEngineParticles.Length; k++)
        {
            mainEngineParticles[k].Play();
        }
    }
}
