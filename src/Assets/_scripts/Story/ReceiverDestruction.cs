/*
 * On a particle collision, fires BlowUp on three animators and then deactivates its own object.
 */
using UnityEngine;

public class ReceiverDestruction : MonoBehaviour {

	public Animator anim;
	public Animator animFenceInner;
	public Animator animFenceOuter;
	
	void Start () {
		
	}
	
	void OnParticleCollision () {
		anim.SetTrigger("BlowUp");
		animFenceInner.SetTrigger("BlowUp");
		animFenceOuter.SetTrigger("BlowUp");
		this.gameObject.SetActive(false);
	}
}
