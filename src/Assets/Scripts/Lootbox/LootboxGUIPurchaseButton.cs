/*
 * Store button for one SKU. Load reads title, description, price and bought state from
 * PurchaseHandler, resets originalTitle to the store title and calls UpdateTitle. UpdateTitle
 * appends the player's nanocore count or the bonus credit amount, depending on the flags. OnPress
 * logs the click with the displayed price and forwards the purchase to the scene's PurchaseGUI.
 */
using System;
using Assets.Scripts.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIPurchaseButton : MonoBehaviour
{
    public string purchaseText = "PURCHASED";
    public string SKU;
    public Button purchaseButton;
    public TextMeshProUGUI title;
    public TextMeshProUGUI price;
    public TextMeshProUGUI description;
    public bool isNanocoreItem;
    public bool isRuAmount;
    public string descriptorTestString = "*nanocorecount*";
    public string descriptorTextTemplate = "<color=#00FF17FF><b>(you have *amount*)</b></color>";

    protected string originalTitle;


    // Start is called before the first frame update
    void Start()
    {
        originalTitle = title.text;
        // Load overwrites originalTitle straight away with the store title.
        Load();
    }

    public void UpdateTitle()
    {
        if (isNanocoreItem)
        {
            // The marker is appended once, so Replace always has something to substitute.
            if (!originalTitle.Contains(descriptorTestString))
            {
                originalTitle += " " + descriptorTestString;
            }
            // "Nanocores" becomes "Nanocores *nanocorecount*", and the marker is then replaced by
            // the template with *amount* set to the current RespawnCores count.
            title.text = originalTitle.Replace(descriptorTestString, descriptorTextTemplate.Replace("*amount*", LootboxController.instance.RespawnCores.ToString()));
        }
        // When both flags are set, this branch overwrites the nanocore title built above.
        if (isRuAmount)
        {
            int rus = LootboxController.instance.BonusRUAmount(SKU);
            
            // A zero bonus shows the plain title.
            if (rus != 0)
            {
                title.text = originalTitle + " " + descriptorTextTemplate.Replace(descriptorTestString, rus.RUText());
            }
            else
            {
                title.text = originalTitle;
            }
        }
    }

    public void Load()
    {
        PurchaseData data = PurchaseHandler.instance.GetPurchaseDataByID(SKU);
        title.text = data.Title;
        originalTitle = data.Title;
        description.text = data.Description;
        
        // Bought items show purchaseText and can't be pressed again.
        if (data.isBought)
        {
            price.text = purchaseText;
            purchaseButton.interactable = false;
        }
        else
        {
            price.text = data.Price;
            purchaseButton.interactable = true;  
        }
        UpdateTitle();
    }

    public void OnPress()
    {
        LoggingAssistant.PlayerClickedBuyItem(SKU, this.price.text);
        FindObjectOfType<PurchaseGUI>().Buy(SKU);
    }
}
