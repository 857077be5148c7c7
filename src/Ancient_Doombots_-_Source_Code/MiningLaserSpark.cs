/*
 * Wraps three particle systems for a spark effect. StartEmitting plays all three together, and
 * StopEmitting stops whichever of them are playing.
 */
using UnityEngine;

public class MiningLaserSpark : MonoBehaviour {


    public ParticleSystem glow;
    public float glowTime;
    public ParticleSystem sparks;
    public float sparkTime;
    public  ParticleSystem dustClouds;
    public float dustCloudsTime;

    public void StartEmitting()
    {
        glow.Play();
        sparks.Play();
        dustClouds.Play();
    }

    public void StopEmitting()
    {
        if (glow.isPlaying)
            glow.Stop();
        if (sparks.isPlaying)
            sparks.Stop();
        if (dustClouds.isPlaying)
            dustClouds.Stop();
    }


    /// <summary>
    /// Unlike StopEmitting, these deactivate the particle's whole GameObject, so it stays hidden
    /// until something reactivates it.
    /// </summary>
    void StopGlow()
    {
        glow.gameObject.SetActive(false);
    }

    void StopSparks()
    {
        sparks.gameObject.SetActive(false);
    }

    void StopDust()
    {
        dustClouds.gameObject.SetActive(false);
    }



}
