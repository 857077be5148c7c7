/*
 * Builds one button for each entry in the endless controller's multiplier list, giving each its
 * colour, label and index. It also holds the mode GUI controller that those buttons report back
 * to.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessMultiplierList : MonoBehaviour {
	public GameObject multiplierButtonPrefab;
    public Transform parentMultiHolder;
    /// <summary>
    /// Reused on each pass of the loop in Start, so after Start it refers only to the last button
    /// made.
    /// </summary>
    GameObject button;
    public GameModeGUIController modeGuiController;

    public void SetGUIController(GameModeGUIController fucksakes)
    {
           modeGuiController = fucksakes;
    }

	/// <summary>
	/// Needs EndlessController.instance to exist by the time this Start runs.
	/// </summary>
	void Start () {
            for (int i = 0; i < EndlessController.instance.multiplierList.Length; i++)
            {
                  button = Instantiate(multiplierButtonPrefab) as GameObject;
                  button.GetComponent<EndlessMultiplierButtonItem>().SetColour(EndlessController.instance.multiplierList[i].buttonColour);
                  button.GetComponent<EndlessMultiplierButtonItem>().SetLabel(EndlessController.instance.multiplierList[i].buttonLabel);
                  button.GetComponent<EndlessMultiplierButtonItem>().SetMultiplierIndex(i);
                  button.transform.SetParent(parentMultiHolder);
                  button.transform.localScale = Vector3.one;
                  button.transform.localRotation = parentMultiHolder.localRotation;
                  button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, 0f);
            }
            // Forces the layout to rebuild now, so the new buttons are sized and placed in the
            // same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(parentMultiHolder.GetComponent<RectTransform>());
	}
}
