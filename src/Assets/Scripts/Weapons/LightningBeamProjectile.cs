/*
 * Holds several LightningBeam levels, shows only the one that matches the current power, and feeds
 * it the endpoints every frame. SetPositions and SetPowerLevel only store values. Update picks the
 * level when power changes or after Deactivate, swaps which beam object is active, then calls
 * SetPoints on it.
 */
using UnityEngine;
using System;


public class LightningBeamProjectile : BaseProjectile {


    [Serializable]
    public struct BeamLevels
    {
        public float cutoff;
        public LightningBeam beam;
        public GameObject beamGo;
    }

    private float curPower;
    private float powerCache;
    private int curbeamIndex;
    public BeamLevels[] beams;

    Vector3 startBeam;
    Vector3 endBeam;

    /// <summary>
    /// Forces level selection on the next Update even if power has not changed; Deactivate sets it
    /// back to true.
    /// </summary>
    private bool firstStart = true;

    public void SetPositions(Vector3 startPosition, Vector3 endPosition)
    {
        startBeam = startPosition;
        endBeam = endPosition;
    }

    public void Deactivate()
    {
        for (int i = 0; i < beams.Length; i++)
        {
            beams[i].beamGo.SetActive(false);
        }
        gameObject.SetActive(false);
        firstStart = true;
    }

    public void SetPowerLevel(float power) 

    {
        curPower = power;
        }




    void Start()
    {
        
    }

    void Update () {

        if (curPower != powerCache || firstStart)
        {
            powerCache = curPower;
            firstStart = false;
            int prospectiveBeam = 0;

            // Picks the last level whose cutoff is not above curPower. With cutoffs 0, 0.5 and 1,
            // power 0.7 breaks at i=2 and picks 1, power 1.2 never breaks and picks 2, and power
            // below the first cutoff picks 0. beams must hold at least one entry.
            for (int i = 0; i < beams.Length; i++)
            {
                prospectiveBeam = i;
                if (beams[i].cutoff > curPower)
                {
                    if (i == 0)

                    {
                        prospectiveBeam = 0;
                    }
                    else
                    {
                        prospectiveBeam = i - 1;
                    }

                    break;
                }
            }
            if (prospectiveBeam == curbeamIndex)
            {
                // The level is unchanged but Deactivate switched its object off, so turn it back
                // on.
                if (!(beams[curbeamIndex].beamGo.activeInHierarchy)) {

                    beams[curbeamIndex].beamGo.SetActive(true);
                }

            }
            else
            {
                beams[curbeamIndex].beamGo.SetActive(false);
                curbeamIndex = prospectiveBeam;
                beams[curbeamIndex].beamGo.SetActive(true);
            }


          
        }
          
        // Runs every frame, not only on a level change, so the beam follows moving endpoints.
        beams[curbeamIndex].beam.SetPoints(startBeam, endBeam);


        // When the player is dead only this object is switched off; the beam objects keep their
        // own active state until Deactivate.
        if (CombatController.combatcontroller.IsPlayerDead())
        {
            gameObject.SetActive(false);
        }


    }

}
