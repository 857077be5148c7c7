/*
 * Scatters randomly chosen decoration prefabs, with random rotations, through a box centred on a
 * generation point. It optionally clears earlier output first. For each piece it tries up to ten
 * random offsets, looking for one at least clearDistance from the earlier pieces. It then may
 * switch off some of the spawned object's children and may attach random child decorators around
 * it. Everything it spawns is parented under the generation point, so a later run with
 * deleteChildren set removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Serialization.JsonFx;

public class BackgroundDecorator : MonoBehaviour {

    /// <summary>
    /// Per-prefab settings: the range for how many children to deactivate, the cap on child
    /// decorators and the distance range used to place them.
    /// </summary>
    [System.Serializable]
    public struct MainDecoratorObject {
        public GameObject go;
        public bool deactivateRandomChild;
        public int minDisableChildren;
        public int maxDisableChildren;
        public int maxChildDecorators;
        public float minDistanceChild;
        public float maxDistanceChild;
    }

    public MainDecoratorObject[] mainDecorations;
    public GameObject[] childDecorators;

    public Transform generationPoint;
    public Vector3 boxSize;
    public bool deleteChildren;

    public int debrisGenerationQuantity;
    /// <summary>
    /// Minimum spacing between the offsets of main decorations; it is compared against the stored
    /// offsets, not world positions.
    /// </summary>
    public float clearDistance = 2;

    /// <summary>
    /// Falls back to this object's transform when no generation point is assigned. Offsets are
    /// drawn from ±half the box size on each axis.
    /// </summary>
    public void Generate () {
        float halfBoxX = boxSize.x / 2;
        float halfBoxY = boxSize.y / 2;
        float halfBoxZ = boxSize.z / 2;
        if (generationPoint == null) {
            generationPoint = transform;
        }
        if (deleteChildren) {
            // Runs from the last child down, because destroying a child shifts the indices of
            // those after it. DestroyImmediate removes each child at once rather than at frame
            // end.
            for (int c = generationPoint.childCount - 1; c >= 0; c--) {
                DestroyImmediate(generationPoint.GetChild(c).gameObject);
            }
        }
        List<Vector3> placedObjects = new List<Vector3>();
        Vector3 generatedPosition = Vector3.zero;
        bool tooClose = false;
        int tryCounter = 0;
        for(int i=0; i < debrisGenerationQuantity; i++) {

            // Do a loop until we find a good location or we try a bunch of times
            tooClose = false;
            tryCounter = 0;
            // The loop ends as soon as a position is accepted or after ten tries. In the second
            // case, the last position drawn is used even if it is crowded.
            while(!tooClose && tryCounter < 10) {

                tryCounter++;
                generatedPosition = new Vector3(Random.Range(-halfBoxX, halfBoxX), Random.Range(-halfBoxY, halfBoxY), Random.Range(-halfBoxZ, halfBoxZ));

                // Here the flag being true means the spot is accepted. It flips to false if any
                // earlier offset lies within clearDistance.
                tooClose = true;


                foreach(Vector3 obj in placedObjects) {
                    if(Vector3.Distance(generatedPosition, obj) < clearDistance) {
                        tooClose = false;
                        break;
                    }
                }
            }

            // Add the location of this object to the list
            placedObjects.Add(generatedPosition);
            // Throws if mainDecorations is empty. A null prefab in the array just leaves that slot
            // unspawned, though its position is still recorded.
            MainDecoratorObject selectedDecorator = mainDecorations[Random.Range(0, mainDecorations.Length)];

            if(selectedDecorator.go != null) {
                // Spawned at the generation point plus the chosen offset, with a random rotation,
                // and parented to the generation point.
                GameObject go = (GameObject)Instantiate(selectedDecorator.go, generationPoint.transform.position + generatedPosition, Random.rotation, generationPoint);

                if (selectedDecorator.deactivateRandomChild) {
                    // The integer Random.Range excludes its upper bound, so the +1 makes the max
                    // inclusive. For example, min 1 and max 3 yields 1, 2 or 3.
                    int maxToDisable = Random.Range(selectedDecorator.minDisableChildren, selectedDecorator.maxDisableChildren + 1);
                    // Capped at the prefab's child count so the request never exceeds the
                    // available children.
                    if (maxToDisable > go.transform.childCount)
                        maxToDisable = go.transform.childCount;
                    bool foundUndisabledChild = false;
                    for (int j = 0; j < maxToDisable; j++) {
                        while (!foundUndisabledChild) {
                            int rng = Random.Range(0, go.transform.childCount);
                            if (go.transform.GetChild(rng).gameObject.activeInHierarchy) {
                                foundUndisabledChild = true;
                                go.transform.GetChild(rng).gameObject.SetActive(false);
                            }
                        }
                    }
                }

                if(selectedDecorator.maxChildDecorators > 0) {
                    // Draws from 0 to maxChildDecorators inclusive, so a piece may get no
                    // children.
                    int childQuantity = Random.Range(0, selectedDecorator.maxChildDecorators+1);
                    Vector3 generatedChildPosition = Vector3.zero;
                    generatedChildPosition = Random.insideUnitSphere; // They spawn 'on' this sphere - associated with distancechild.
                    for(int j=0; j < childQuantity;j++){
                        generatedChildPosition *= Random.Range(selectedDecorator.minDistanceChild, selectedDecorator.maxDistanceChild);

                        if(childDecorators.Length > 0) {
                            // Child decorators are parented to the spawned piece, so they are
                            // destroyed along with it.
                            Instantiate(childDecorators[Random.Range(0, childDecorators.Length)], go.transform.position + generatedChildPosition, Random.rotation, go.transform);
                        }
                    }
                }

            }
        }
    }
}
