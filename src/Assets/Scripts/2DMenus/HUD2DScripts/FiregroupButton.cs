/*
 * Button that toggles fire control on CombatController and swaps its sprite, icon colour and
 * spinner to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class FiregroupButton : MonoBehaviour {

	public Sprite spriteOff;
	public Sprite spriteOn;
	public GameObject spinner; 
	public Image icon;
	public Image buttonImage;
	public Color colorOn;
	public Color colorOff;

	public void Activate(){
		// Turning fire control off shows the spinner and the on sprite, and turning it on hides
		// them.
		if(CombatController.combatcontroller.FireControlled()){
			CombatController.combatcontroller.DeactivateFireControl();
			TurnOn();
		}else{
			CombatController.combatcontroller.ActivateFireControl();
			TurnOff();
		}
	}

	void TurnOn(){
		buttonImage.sprite = spriteOn;
		icon.color = colorOn;
		spinner.SetActive(true);
	}

	void TurnOff(){
		buttonImage.sprite = spriteOff;
		icon.color = colorOff;
		spinner.SetActive(false);
	}
}
