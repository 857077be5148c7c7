/*
 * Toggles interactable on every Button under this object, found once at Start including inactive
 * ones. With manageButtons off both toggles do nothing. ActivateButtons first starts scenario
 * loading on challengeGui when manageLoading is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelButtonManager : MonoBehaviour
{
	public bool manageLoading;
	public ChallengeModeGUI challengeGui;

	public Button[] allButtons;

	public bool manageButtons = true;

	void Start()
	{
		allButtons = GetComponentsInChildren<Button>(true);
	}

	public void ActivateButtons()
	{
		if (manageLoading)
		{
			challengeGui.StartLoadingScenario();
		}

		if (!manageButtons)
		{
			return;
		}

		for (int i = 0; i < allButtons.Length; i++)
		{
			allButtons[i].interactable = true;
		}
	}

	public void DeactivateButtons()
	{
		if (!manageButtons)
		{
			return;
		}

		for (int i = 0; i < allButtons.Length; i++)
		{
			allButtons[i].interactable = false;
		}
	}
}
