/*
 * Fills a purchase confirmation popup with the title and price of one product, stores its SKU and
 * re-enables both buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIConfirmBuyBox : MonoBehaviour, LootboxInterface
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Price;
    public UnityEngine.UI.Button confirmButton;
    public Button cancelButton;
    string CurSKU;



    public void Load(string SKU)
    {
        // The result is dereferenced without a check, so the SKU must be known.
        PurchaseData data = PurchaseHandler.instance.GetPurchaseDataByID(SKU);
        Title.text = data.Title;
        Price.text = data.Price;
        CurSKU = SKU;
        confirmButton.interactable = true;
        cancelButton.interactable = true;
    }

    public void disableMe()
    {
        gameObject.SetActive(false);
    }


}
