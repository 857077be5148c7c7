/*
 * Shows a bonus as a title label and a signed percentage label, e.g. 15 becomes "+ 15%".
 */
using UnityEngine;
using TMPro;

public class LootboxActiveBonusPanel : MonoBehaviour
{
    public TextMeshProUGUI percentage;
    public TextMeshProUGUI title;

    public void SetPercentage(int value)
    {
        percentage.text = "+ " + value.ToString() + "%";
    }

    public void SetTitle(string newtitle)
    {
        title.text = newtitle;
    }
}
