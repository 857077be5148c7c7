/*
 * Sets the label and value text of one stat row in the result popup.
 */
using TMPro;
using UnityEngine;

public class ChallengeStatItem : MonoBehaviour
{
    public TextMeshProUGUI label;
    public TextMeshProUGUI value;

    public void SetLabel(string text) {
        label.text = text;
    }

    public void SetValue(string text) {
        value.text = text;
    }
}
