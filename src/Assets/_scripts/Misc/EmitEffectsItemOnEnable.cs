/*
 * Each time the object is enabled, emits the looked-up effect here, facing forward, and plays the
 * sound when enabled and assigned.
 */
using UnityEngine;

public class EmitEffectsItemOnEnable : MonoBehaviour {
	
	public string effectsToEmit;
	public int quantityToEmit;
	
	public bool emitSoundEffect;
	public AudioSource soundToPlay;
	
	void OnEnable () {
		EffectsController.effectscontroller.GetParticleByID(effectsToEmit).Emit(this.transform.position, this.transform.forward, quantityToEmit,true);
		if(emitSoundEffect && soundToPlay != null)
		{
			soundToPlay.Play();
		}
	}
}
