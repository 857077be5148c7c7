/*
 * Holds a public flag that records whether a challenge has been loaded.
 */
using UnityEngine;
using FMODUnity;

public class ChallengeModeHelper : MonoBehaviour
{
    public bool challengeLoaded = false;
    
}
