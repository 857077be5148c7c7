/*
 * Holds an editor-assigned array of Transform slots and nothing else.
 */
using UnityEngine;

public class DroneIdlePositions : MonoBehaviour {
    public Transform[] IdlePositions;
}
