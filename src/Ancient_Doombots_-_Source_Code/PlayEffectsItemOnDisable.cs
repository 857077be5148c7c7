/*
 * Looks up an EffectsItem by tag through EffectsController each time it is enabled, and emits it
 * once at this object's position and facing when disabled.
 */
using UnityEngine;

public class PlayEffectsItemOnDisable : MonoBehaviour {

    public string effectItemTag;

    protected EffectsItem effectItem;


    void OnEnable()
    {
        // With an empty tag or a lookup that returns null, effectItem keeps whatever it held
        // before.
        if (this.effectItemTag != string.Empty)
        {
            if (EffectsController.effectscontroller.GetParticleByID(this.effectItemTag) != null)
            {
                this.effectItem = EffectsController.effectscontroller.GetParticleByID(this.effectItemTag);
            }
        }
    }
	
	void OnDisable()
    {
        effectItem.Emit(transform.position, transform.forward, 1, true);
    }
}
