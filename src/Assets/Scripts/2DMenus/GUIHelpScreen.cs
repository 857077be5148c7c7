/*
 * Tabbed help screen with four panels. Each Open method shows its own panel, hides the other three
 * and tints its tab button with selectedColor, while the other buttons get unselectedColour. The
 * screen opens on the credits tab when it starts, and disableMe hides the whole screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIHelpScreen : MonoBehaviour {

    public Color unselectedColour;
    public Color selectedColor;
    
	public GameObject gameplayScreen;
	public GameObject hudScreen;
	public GameObject creditsScreen;
    public GameObject loadoutsScreen;

    public Image gameplayButton;
    public Image hudButton;
    public Image creditsButton;
    public Image loadoutsButton;
    
    private void Start()
    {
        // Selecting credits here means exactly one panel and one highlighted tab are showing from
        // the start.
        OpenCreditsScreen();
    }

    public void disableMe(){
		gameObject.SetActive(false);
	}

	public void OpenGameplayScreen(){
		// Every Open method sets all four panels and all four buttons, so adding a tab needs a
		// line in each of them.
		gameplayScreen.SetActive(true);
		hudScreen.SetActive(false);
		creditsScreen.SetActive(false);
        loadoutsScreen.SetActive(false);

        gameplayButton.color = selectedColor;
        hudButton.color = unselectedColour;
        creditsButton.color = unselectedColour;
        loadoutsButton.color = unselectedColour;
	}

	public void OpenHudScreen(){
		gameplayScreen.SetActive(false);
		hudScreen.SetActive(true);
		creditsScreen.SetActive(false);
        loadoutsScreen.SetActive(false);

        gameplayButton.color = unselectedColour;
        hudButton.color = selectedColor;
        creditsButton.color = unselectedColour;
        loadoutsButton.color = unselectedColour;
    }

	public void OpenCreditsScreen(){
		gameplayScreen.SetActive(false);
		hudScreen.SetActive(false);
		creditsScreen.SetActive(true);
        loadoutsScreen.SetActive(false);

        gameplayButton.color = unselectedColour;
        hudButton.color = unselectedColour;
        creditsButton.color = selectedColor;
        loadoutsButton.color = unselectedColour;
    }

    public void OpenLoadoutsScreen()
    {
        gameplayScreen.SetActive(false);
        hudScreen.SetActive(false);
        creditsScreen.SetActive(false);
        loadoutsScreen.SetActive(true);

        gameplayButton.color = unselectedColour;
        hudButton.color = unselectedColour;
        creditsButton.color = unselectedColour;
        loadoutsButton.color = selectedColor;
    }
}
