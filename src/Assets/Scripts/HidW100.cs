/*
 * Two seconds after Start, finds every active SubSystemButton in the scene and sets each one's
 * chargeRechargeTime to one second.
 */
using UnityEngine;

public class SetSSButtonsToOneSecond : MonoBehaviour {

	void Start () {
        Invoke("UpdateButtons", 2f);
	}

    void UpdateButtons()
    {
        SubSystemButton[] allButtons = FindObjectsOfType<SubSystemButton>();

        for(int i = 0; i < allButtons.Length; i++)
        {
            SubSystemButton b = allButtons[i];


            b.chargeRechargeTime = 1f;
        }
    }
}
