/*
 * Spawns a copy of the enemy prefab near this object after initialDelay plus a random delay, then
 * keeps spawning forever, rescheduling itself each time with a fresh random delay between minDelay
 * and maxDelay.
 */
using UnityEngine;

public class EnemyInstantiateSpawner : MonoBehaviour
{
    public GameObject enemy;
    public bool setAITarget = false;
    public Transform locationAimingFor;
    public float minDelay;
    public float maxDelay;
    public float initialDelay = 5f;
    public float randomDistanceFromStart = 2f;

    // Use this for initialization
    private void Start()
    {
        Invoke("Spawn", Random.Range(minDelay, maxDelay) + initialDelay);
    }

    private void Spawn()
    {
        GameObject go = GameObject.Instantiate(enemy);
        go.SetActive(true);
        go.transform.position = this.transform.position + Random.insideUnitSphere * randomDistanceFromStart;
        go.transform.rotation = this.transform.rotation;

        if(setAITarget)
        {
            // Needs an EnemyMoveToLocationAfterSpawn component on the prefab whenever setAITarget
            // is on.
            go.GetComponent<EnemyMoveToLocationAfterSpawn>().locationAimingFor = locationAimingFor.position;
        }

        Invoke("Spawn", Random.Range(minDelay, maxDelay));
    }
}
