using UnityEngine;

public class EnableCanvasOnFlagSetAndDisableOnOther : MonoBehaviour {
	public Canvas canvas;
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
		if(!enableFlag.set && !disableFlag.set && canvas.enabled) {
			canvas.enabled = false;
		}
		if(!disableFlag.set) {
			if(!canvas.enabled && enableFlag.set) {
				canvas.enabled = true;				
			}
		} else if(canvas.enabled && disableFlag.set) {
			//protect against setting it twice 
			canvas.enabled = false;
		}
	}
}
