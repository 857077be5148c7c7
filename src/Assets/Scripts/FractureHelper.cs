/*
 * Keeps a FracturedObject reusable as an explosion. Awake gathers its chunks, instantiating them
 * from the object's chunk list when none are children, and caches their GameObjects and renderers.
 * Explode places the object, reactivates every chunk and fractures it with a slightly jittered
 * origin and random force. Update hides the whole object and resets its chunks once no chunk is
 * active, ready for the next Explode. UpdateMaterials swaps chunk materials and writes a damage
 * value to each chunk renderer.
 */
using System;
using UnityEngine;

public class FractureHelper : MonoBehaviour {
    FracturedObject fo;
    FracturedChunk[] chunks;
	GameObject[] chunkGos;
    MeshRenderer[] chunkRenderers;
    public bool usePropBlocks;
    MaterialPropertyBlock propBlock;
    public bool isReusableFracture = true;
    [HideInInspector]
    public string emitStrengthName = "_Damage";
    GameObject go;

	void Awake() {
        // Caches are built only while fo is unset.
        if (fo == null) {
            fo = gameObject.GetComponent<FracturedObject>();
            chunks = GetComponentsInChildren<FracturedChunk>(true);
            chunkGos = new GameObject[chunks.Length];
            chunkRenderers = new MeshRenderer[chunks.Length];
            if (usePropBlocks) {
                propBlock = new MaterialPropertyBlock();
            }
            // Fallback for objects without chunk children: copies of the listed chunks are
            // parented here and replace the list entries. The chunks are then reset and gathered
            // again, so the arrays match the new children.
            if (chunks.Length == 0) {
                // if there aren't any chunks, try initializing from the imported chunks
                if (fo.ListFracturedChunks.Count > 0) {
                    for (int i = 0; i < fo.ListFracturedChunks.Count; i++) {
                        go = (GameObject)Instantiate(fo.ListFracturedChunks[i].gameObject, transform);
                        fo.ListFracturedChunks[i] = go.GetComponentInChildren<FracturedChunk>(true);
                        go.SetActive(true);
                    }
                }
                fo.ResetChunks();
                chunks = GetComponentsInChildren<FracturedChunk>(true);
                chunkGos = new GameObject[chunks.Length];
                chunkRenderers = new MeshRenderer[chunks.Length];
			}
            for (int i=0;i<chunks.Length;i++) {
                chunks[i].isReusable = true;
                chunkGos[i] = chunks[i].gameObject;
                chunkRenderers[i] = chunks[i].GetComponent<MeshRenderer>();
            }
        }
    }

    public void Explode(Vector3 position, Quaternion rotation, Vector3 scale, float minimumExplosionForce, float maximumExplosionForce) {
        transform.position = position;
        transform.rotation = rotation;
        transform.localScale = scale;
        for (int i=0;i<chunks.Length;i++) {
            chunks[i].enabled = true;
            chunkGos[i].SetActive(true);
        }
        if (fo != null) {
            // The object is activated before fo.Explode so that its chunks are live when the
            // fracture runs.
            gameObject.SetActive(true);
            // jitter slightly to allow for stacked explosions to break chunks free
            fo.Explode(transform.position + new Vector3(UnityEngine.Random.Range(0f, 0.1f), UnityEngine.Random.Range(0f, 0.1f), UnityEngine.Random.Range(0f, 0.1f)), UnityEngine.Random.Range(minimumExplosionForce, maximumExplosionForce));
        }
    }

    void Update() {
        // Returns while any chunk is still active. Deactivating the object also stops Update until
        // Explode activates it again.
        for (int i = 0; i < chunkGos.Length; i++) {
            if (chunkGos[i].activeInHierarchy) {
                return;
            }
        }
        gameObject.SetActive(false);
        fo.ResetChunks();
        // all chunks are deactivated
        
    }
    Material[] mats;
	/// <summary>
	/// Slot 0 receives the outside material and slot 1 the inside one, so each chunk renderer needs
	/// at least two material slots. The emitStrengthName parameter shadows the field of the same
	/// name.
	/// </summary>
	public void UpdateMaterials(Material outside=null, Material inside=null, float damage=1f, string emitStrengthName = "_Damage") {
        if (inside != null) {
            fo.SplitMaterial = inside;
        }
        for (int i = 0; i < chunkRenderers.Length; i++) {
            mats = chunkRenderers[i].materials;
            if (outside != null) {
                mats[0] = outside;
            }
            if (inside != null) {
                mats[1] = inside;
            }
            // Renderer.materials returns a copy of the array, so the edited array must be assigned
            // back.
            chunkRenderers[i].materials = mats;
            // The property block exists only if usePropBlocks was true when Awake ran.
            if (usePropBlocks) {
                chunkRenderers[i].GetPropertyBlock(propBlock);
                propBlock.SetFloat(emitStrengthName, damage);
                chunkRenderers[i].SetPropertyBlock(propBlock);
			} else {
                chunkRenderers[i].materials[0].SetFloat(emitStrengthName, damage);
                chunkRenderers[i].materials[1].SetFloat(emitStrengthName, damage);
            }
        }
    }
}
