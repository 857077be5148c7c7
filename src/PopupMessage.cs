/*
 * Freezes the game while the popup is shown by setting time scale to zero and blocking movement.
 * On resume it plays the panel's Exit animation and deactivates the panel 0.6 s later.
 */
using UnityEngine;

public class PopupMessage : MonoBehaviour {

	public bool paused = false;

	public Animator panelAnimator;
	
	void OnEnable () {
		Pause();
	}
	
	void Pause () {
		// Nothing pauses while the main menu is active.
		if (!ShipController.control.isMainMenu) {
			System.GC.Collect();
			
			paused = true;
			Time.timeScale = 0.0F;
		
			MovementControl.control.BlockPlayerMovement ();
		}
	}
	
	void Resume () {
		System.GC.Collect();
	
		paused = false;
		
		if (PauseMenu.pause.paused) {
			PauseMenu.pause.ResumeGame ();
		}
		
		AnimateScreenExit ();
		
		// Invoke uses scaled time, so the delay can pass only because the time scale is set back
		// to 1 just below.
		Invoke ("HideScreen", 0.6f);
		
		Time.timeScale = 1.0F;
		
		// Movement stays blocked while a story sequence is busy.
		if (!StoryController.controller.BusyWithStory ()) {
			MovementControl.control.UnblockPlayerMovement ();
		}
	}
	
	public void ResumeGame () {
		Resume ();
	}
	
	private void AnimateScreenExit () {
		panelAnimator.SetTrigger("Exit");
	}
	
	private void HideScreen () {
		gameObject.SetActive(false);
	}
}
