/*
 * PressButton shows the rocket object and sets a story flag. The flag is looked up once in Start,
 * so PressButton needs Start to have run first.
 */
using UnityEngine;

public class DeployRocketOnButtonPress : MonoBehaviour {
	public GameObject rocket;
	public string SetFlagOnButtonPressString;
	StoryFlag buttonPressFlag;
	
	// Use this for initialization
	void Start () {
		buttonPressFlag = StoryController.controller.findFlagByTag(SetFlagOnButtonPressString);	
	}
	
	public void PressButton() {
		rocket.SetActive(true);
		buttonPressFlag.set = true;
	}
}
