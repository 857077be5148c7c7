/*
 * Copies a renderer's camera visibility onto the linked Asteroid's visible flag and logs each
 * change.
 */
using UnityEngine;

public class VisibilityHelper : MonoBehaviour {
    public Asteroid roid;
    
    private void OnBecameVisible() {
        Debug.Log("Roid became visible");
        roid.visible = true;
    }

    private void OnBecameInvisible() {
        Debug.Log("Roid became invisible");
        roid.visible = false;
    }
}
