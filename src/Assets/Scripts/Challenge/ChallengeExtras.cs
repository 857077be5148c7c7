/*
 * Spawns a challenge's extra objects and clears them, along with turrets, resources and
 * projectiles, when the challenge stops or restarts. StartChallenge runs the SpawnItems coroutine,
 * ResetChallenge runs RemoveItems and then SpawnItems, and StopChallenge only removes. The
 * itemsSpawned flag links the two paths: RemoveItems does nothing until a spawn has begun and
 * clears the flag when it finishes, while SpawnItems skips spawning while the flag is set, so a
 * second start with no removal in between adds no extra copies.
 */
using System.Collections;
using UnityEngine;

public class ChallengeExtras : ChallengeItem {
    public Transform itemHolder;
    public GameObject[] items;
    private GameObject itemObject;

    private bool itemsSpawned;

    /// <summary>
    /// Each of these flags switches one clean-up step in RemoveItems, except
    /// moveDronesToPlayerOnRestart, which SpawnItems reads.
    /// </summary>
    public bool removeResourcesOnRestart = true;
    public bool removeDeployedTurretsOnRestart = true;
    public bool moveDronesToPlayerOnRestart = true;
    public bool cleanupEnemyProjectilesOnRestart = true;
    public bool cleanupPlayerProjectilesOnRestart = true;
    
    public void RemoveItems() {
        if (itemsSpawned == false)
            return; // We don't need to bother removing them if they don't exist!
            
        if (itemHolder != null) {
            foreach (Transform t in itemHolder) { 
                // Destroy is deferred to the end of the frame, so destroying children while
                // enumerating the holder does not disturb the loop.
                Destroy(t.gameObject);
            }
        }
        
        if (removeDeployedTurretsOnRestart) {
            var turrets = FindObjectsOfType<DeployableTurret>();
            foreach(var t in turrets) {
                t.CleanUp();
            }
        }
        
        if (removeResourcesOnRestart) {
            RemoveResources();
        }
        
        if (cleanupEnemyProjectilesOnRestart) {
            CleanUpEnemyProjectiles();
        }
        
        if (cleanupPlayerProjectilesOnRestart) {
            CleanUpPlayerProjectiles();
        }

        itemsSpawned = false;
    }

    public void CleanUpEnemyProjectiles() {
        var projectiles = FindObjectsOfType<BaseEnemyProjectile>();
        foreach(var p in projectiles) {
            p.Destroy();
        }
    }
    
    public void CleanUpPlayerProjectiles() {
        var projectiles = FindObjectsOfType<BaseProjectile>();
        foreach(var p in projectiles) {
            p.Destroy();
        }
    }

    public void MoveDronesToPlayer() {
        for(int i=0; i<WeaponControl.weaponcontrol.ActiveDrones().Length; i++) {
            WeaponControl.weaponcontrol.ActiveDrones()[i].TeleportHome();
        }
    }

    public override void ResetChallenge() {
        RemoveItems(); // Remove all items from the screen in preparation for a restart.
        StartCoroutine(SpawnItems());
    }

    IEnumerator SpawnItems() {
        
        if (moveDronesToPlayerOnRestart) {
            // Invoke finds the method by its name string, so renaming MoveDronesToPlayer stops
            // this call without a compile error.
            Invoke("MoveDronesToPlayer", 0.1f);
        }
            
        if (!itemsSpawned) {
            // Set before the first wait, so a second call that arrives while items are still
            // loading skips this block instead of spawning a duplicate set.
            itemsSpawned = true;
            ChallengeController.instance.EnableLoader();
            // Realtime waits keep pacing even when Time.timeScale is zero; one wait comes before
            // the first item and one after each item, so three items take four waits before the
            // loader hides.
            yield return new WaitForSecondsRealtime(ChallengeController.instance.loadWaitTime);
            for (int i = 0; i < items.Length; i++) {
                itemObject = Instantiate(items[i], itemHolder);
                itemObject.transform.localScale = Vector3.one;
                itemObject.transform.localRotation = itemHolder.transform.localRotation;
                itemObject.transform.localPosition = new Vector3(itemHolder.transform.localPosition.x, itemHolder.transform.localPosition.y, 0f);
                yield return new WaitForSecondsRealtime(ChallengeController.instance.loadWaitTime);
            }
            ChallengeController.instance.DisableLoader();
        }
    }

    public override void StartChallenge() {
        StartCoroutine(SpawnItems());
    }

    public override void StopChallenge() {
        RemoveItems();
    }

    public void RemoveResources() {
        ResourceController.resourcecontroller.ClearSceneResources();
    }
}
