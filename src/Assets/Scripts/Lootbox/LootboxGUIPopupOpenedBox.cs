/*
 * Shows the bonus value and type of the box just opened, and closes through LootboxGUI.ClosePanel.
 */
using TMPro;
using UnityEngine;

public class LootboxGUIPopupOpenedBox : MonoBehaviour, LootboxInterface
{
    public TextMeshProUGUI valueBonusText;
    public TextMeshProUGUI bonusTypeText;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void Load()
    {
        // The int cast drops the fraction before "0.0" formatting, so 12.7 is shown as "+ 12.0%".
        valueBonusText.text = "+ " + ((int) LootboxController.instance.OpenedBonusValue()).ToString("0.0") + "%";
        bonusTypeText.text = ShipController.control.LootboxBonusDescriptiveNameByBonusType(LootboxController.instance.OpenedBonusType());

    }

    public void Close()
    {
        FindObjectOfType<LootboxGUI>().ClosePanel(false);
    }
    public void disableMe()
    {
        gameObject.SetActive(false);
    }
}
