using UnityEngine;
using TMPro;

// The main menu screen: shown when the menu scene starts (taking down the banner ads a game mode left up) and
// again when the hangar closes; it keeps the lootbox badge, the menu music (paused while switched off in the
// options) and the Google Play cloud save / sign-in panels, showing the sign-in state as it is.
public class MainMenuGui : MonoBehaviour
{
	public static MainMenuGui instance;

	public GameObject menuPanel;
	public AudioSource mainMenuMusic;
	public TextMeshProUGUI lootboxCount;

	[Header("Google Play")]
	public GameObject cloudFunctionBlocker;
	public GameObject cloudFailurePanel;
	public TextMeshProUGUI cloudFailureText;
	public GameObject cloudSuccessPanel;
	public GameObject loginFailurePanel;
	public TextMeshProUGUI loginFailureText;
	public GameObject loggedInButton;
	public GameObject loggedOutButton;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		AdHandler.ads.KillBannerAds();
		Display();
	}

	public void Display()
	{
		ShipController.control.isMainMenu = true;
		menuPanel.SetActive(true);
		UpdateLootbox();
		if (PlaystoreHandler.instance.LoggedIn())
		{
			PlayerLoggedIn();
		}
		else
		{
			PlayerLoggedOut();
		}
		if (mainMenuMusic != null && !mainMenuMusic.isPlaying && ShipController.control.musicEnabled)
		{
			mainMenuMusic.Play();
		}
		else if (mainMenuMusic != null && !ShipController.control.musicEnabled)
		{
			mainMenuMusic.Pause();
		}
	}

	public void UpdateLootbox()
	{
		lootboxCount.text = LootboxController.instance.LootboxesAvailable().ToString();
	}

	public void OpenCloudFailurePanel(string message)
	{
		cloudFailureText.text = message;
		cloudFailurePanel.SetActive(true);
	}

	public void OpenCloudSuccessPanel()
	{
		cloudSuccessPanel.SetActive(true);
	}

	public void CloudFunctionFinished()
	{
		cloudFunctionBlocker.SetActive(false);
	}

	public void OpenLoginFailurePanel(string message)
	{
		loginFailureText.text = message;
		loginFailurePanel.SetActive(true);
	}

	public void PlayerLoggedIn()
	{
		loggedInButton.SetActive(true);
		loggedOutButton.SetActive(false);
	}

	public void PlayerLoggedOut()
	{
		loggedInButton.SetActive(false);
		loggedOutButton.SetActive(true);
	}
}
