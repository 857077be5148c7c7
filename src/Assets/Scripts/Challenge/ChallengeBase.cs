/*
 * Spawns this object's item prefabs as children, then hands them to the challenge systems.
 * SpawnBaseItems shows the loader and instantiates each prefab with a real-time pause of the
 * controller's loadWaitTime. It then gathers the child ItemHealthManagers, applies the stored
 * multipliers, registers with victoryLink and hides the loader. Update prunes destroyed or dead
 * entries from ihms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeBase : MonoBehaviour
{
    public List<ItemHealthManager> ihms = new List<ItemHealthManager>();
    
    public GameObject[] basePrefabs;

    private GameObject itemObject;
    public VictoryBase victoryLink;

    private float damageMulti;
    private float healthMulti;

    public void Start()
    {
        StartCoroutine(SpawnBaseItems());
    }

    /// <summary>
    /// Call this before spawning finishes; multipliers that were never set stay 0.
    /// </summary>
    public void SetMultiplierValues(float newDamageMulti, float newHealthMulti)
    {
        damageMulti = newDamageMulti;
        healthMulti = newHealthMulti;
    }

    public void SetIHMs()
    {
        // Appends without clearing, so a second call adds every entry again.
        ihms.AddRange(gameObject.GetComponentsInChildren<ItemHealthManager>());
    }

    public void SetMultipliers()
    {
        for (int i = 0; i < ihms.Count; i++)
        {
            ihms[i].SetMultipliers(damageMulti, healthMulti, 1f);
        }
    }

    private void Update()
    {
        for (int i = 0; i < ihms.Count; i++)
        {
            if (ihms[i] == null)
            {
                ihms.RemoveAt(i);
                // Removes at most one entry per frame, so several dead items are cleared over
                // successive frames.
                break;
            }
            if (ihms[i].dead == true)
            {
                ihms.RemoveAt(i);
                break;
            }
        }
    }

    IEnumerator SpawnBaseItems()
    {
        ChallengeController.instance.EnableLoader();
        yield return null;

        for(int i = 0; i < basePrefabs.Length; i++)
        {
            itemObject = Instantiate(basePrefabs[i], transform);

            itemObject.transform.localScale = Vector3.one;
            itemObject.transform.localRotation = transform.localRotation;
            // Position copies this object's local x and y, with z set to 0.
            itemObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            yield return new WaitForSecondsRealtime(ChallengeController.instance.loadWaitTime);
        }

        SetIHMs();
        SetMultipliers();

        victoryLink.RegisterEnemy(gameObject);
        ChallengeController.instance.DisableLoader();
    }
}
