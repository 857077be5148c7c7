/*
 * Base for challenge parts that a controller starts, stops and resets.
 */
using UnityEngine;

public abstract class ChallengeItem : MonoBehaviour {
    public bool Active;

    public abstract void ResetChallenge();
    public abstract void StartChallenge();
    public abstract void StopChallenge();
}
