/*
 * Plays the deploy animation at start, then watches a story flag each frame. Once the flag is set,
 * it fires the detach trigger. A tenth of a second later it unparents the object, spins and pushes
 * it away, and stops updating.
 */
using UnityEngine;

public class AsteroidCatcherFinalAnimation : MonoBehaviour {
	public Animator animator;
	public string deployTriggerString;
	public string detachTriggerString;
	public string finishedJourneyFlagString;
	StoryFlag finishedJourneyFlag;
	Rigidbody rb;
	bool locked;
	
	// Use this for initialization
	void Start () {
		finishedJourneyFlag = StoryController.controller.findFlagByTag(finishedJourneyFlagString);
		animator.SetTrigger(deployTriggerString);
		rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
		if(finishedJourneyFlag.set && !locked) {
			animator.SetTrigger(detachTriggerString);
			Invoke("DetachFromRoid", .1f);
			// locked keeps the trigger and the delayed call from repeating on later frames.
			locked = true;
		}
	}
	
	void DetachFromRoid() {
		transform.parent = null;
		rb.AddTorque(Random.insideUnitSphere * Random.Range(3,6));
		rb.AddForce(-transform.up * 20);
		enabled = false;
	}
}
