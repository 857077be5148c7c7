/*
 * Tweens linearly to locationAimingFor on Start, facing along the path, taking 3 or 4 seconds.
 */
using UnityEngine;

public class EnemyMoveToLocationAfterSpawn : MonoBehaviour
{
    public Vector3 locationAimingFor;
    
    // Use this for initialization
    void Start()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", locationAimingFor, "easetype", "linear", "time", Random.Range(3, 5), "orienttopath", true));
    }
}
