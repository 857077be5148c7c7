using UnityEngine;
using UnityEngine.SceneManagement;

public class EffectsController : MonoBehaviour {

    private EffectsItem[] effects;  // This is the array of effect items that the controler holds that have particles as children

    private ParticleSystem[] pss; // This is used to disable and hide all the particle systems when not in use.

    public static EffectsController effectscontroller; // This is so other objects can interact with this controler

    private void Awake() {
        if (effectscontroller == null) {
            effectscontroller = this;
        }
        effects = GetComponentsInChildren<EffectsItem>(); // grab all effects
        transform.position = new Vector3(0, 99999, 0); //move it far away
        DeactivatePS();     // Disable all particle systems
        Invoke("DeactivateEI", 1);    // Disable all effect items after a delay
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += ClearRunningEffects;
    }

    public void ClearRunningEffects(Scene scene, LoadSceneMode mode) {
        // This iterates through all the child effect items and deactivates them to stop the current effect
        DeactivateEI();
    }

    void DeactivateEI () {
        // This iterates through all the child effect items and deactivates them to stop any unwanted effects from carrying through.
        for(int i=0; i < effects.Length; i++) {
            effects[i].Deactivate();
        }
    }

    void DeactivatePS() {
        // This iterates through all the child particle systems, disables and sets their game objects to false to save memory
        pss = GetComponentsInChildren<ParticleSystem>();
        for(int i=0; i < pss.Length; i++) {
            pss[i].gameObject.SetActive(false);
        }
    }

    // This is how you grab an effect item by it's ID,
    public EffectsItem GetParticleByID(string id) {
        for (int i = 0; i <effects.Length; i++) {
            if (effects[i].particleTag.ToLower() == id.ToLower()) { // Checks the particle tag and returns the effect if it matches the id
                return effects[i];
            }
        }
        Debug.Log("Cannot find effect ID: " + id); // Showing if we cannot find a particle with the right tag
        return null;
    }
}
