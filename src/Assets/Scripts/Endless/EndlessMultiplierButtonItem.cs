/*
 * One button in the multiplier picker: it shows a label and a colour, and remembers its index in
 * the controller's multiplier list. When activated, it passes that index to the mode GUI
 * controller of its parent list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndlessMultiplierButtonItem : MonoBehaviour {
    public TextMeshProUGUI label;
    public ColouredButton butt;
    public int multiplierIndex;

	public void SetColour(ColourTag col){
        butt.buttonColour = col;
    }

    public void SetLabel(string text){        
        // Turns a literal backslash-n typed in the label data into a real line break, so a label
        // can span two lines.
        label.text = text.Replace(@"\n", "\n");
    }

    public void SetMultiplierIndex(int index)
    {
            multiplierIndex = index;
    }

    public void Activate()
    {
      // Looks up the parent list on each press, so the button must sit under an
      // EndlessMultiplierList whose modeGuiController has been set.
      gameObject.GetComponentInParent<EndlessMultiplierList>().modeGuiController.CloseMultiplierPanel(multiplierIndex);
    }
}
