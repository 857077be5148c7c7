/*
 * Its public trigger method makes the linked pod start its launch on that pod's next Update and
 * sets a story flag looked up at Start.
 */
using UnityEngine;

public class TriggerPodAnimator : MonoBehaviour {

	public MissilePodAnimator pod;
	public string disableFlagString;
	private StoryFlag disableFlag;

	// Use this for initialization
	void Start () {
		disableFlag = StoryController.controller.findFlagByTag (disableFlagString);
	}

	public void trigger () {
		pod.run = true;
		disableFlag.set = true;
	}

}
