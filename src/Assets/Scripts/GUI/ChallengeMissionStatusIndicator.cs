/*
 * Shows one difficulty's status using two independent parts: a tick and label colour for
 * completion, and a lock icon for availability.
 */
using UnityEngine;
using TMPro;

public class ChallengeMissionStatusIndicator : MonoBehaviour {

	public GameObject tick, lockIcon;
	public TextMeshProUGUI label;

	public Color completeColor, incompleteColor;

	public void SetComplete(){
		tick.SetActive (true);
		label.color = completeColor;
	}
	public void SetIncomplete(){
		tick.SetActive (false);
		label.color = incompleteColor;
	}
	public void SetLocked(){
		lockIcon.SetActive (true);
	}
	public void SetUnlocked(){
		lockIcon.SetActive (false);
	}
}
