/*
 * Both flags are looked up once in Start. Every frame, the button is interactable only while the
 * enable flag is set and the disable flag is not. The disable flag wins, and the button follows
 * later changes in either direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableButtonOnFlagSetAndDisableOnOther : MonoBehaviour {
	public Button button;
	public string enableFlagString;
	StoryFlag enableFlag;
	public string disableFlagString;
	StoryFlag disableFlag;

	// Use this for initialization
	void Start () {
		enableFlag = StoryController.controller.findFlagByTag(enableFlagString);
		disableFlag = StoryController.controller.findFlagByTag(disableFlagString);
	}
	
	// Update is called once per frame
	void Update () {
		if(enableFlag.set && !disableFlag.set) {
			button.interactable = true;
		} else {
			button.interactable = false;
		}
	}
}
