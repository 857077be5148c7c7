/*
 * Fills the purchase-success popup. The five credit-pack SKUs get a credit total, base amount plus
 * any bonus from LootboxController, formatted with RUText; every other SKU shows the store title.
 */
using Assets.Scripts.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIPopupPurchaseConfirmedBox : MonoBehaviour, LootboxInterface
{
    public TextMeshProUGUI Title;
    public UnityEngine.UI.Button confirmButton;
    public GameObject popupBG;

    public void disableMe()
    {
        gameObject.SetActive(false);
    }

    public void Load(string SKU)
    {
        PurchaseData data = PurchaseHandler.instance.GetPurchaseDataByID(SKU);
        bool isCreditPack = true;
        int packAmount = 0;
        // Fixed base amount for each credit pack. An unlisted SKU is treated as a normal product.
        switch (SKU)
        {
            case "starlost.ru.pack1":
                packAmount = 1000000;
                break;
            case "starlost.ru.pack3":
                packAmount = 5000000;
                break;
            case "starlost.ru.pack2":
                packAmount = 10000000;
                break;
            case "starlost.ru.pack4":
                packAmount = 20000000;
                break;
            case "starlost.ru.pack5":
                packAmount = 50000000;
                break;
            default:
                isCreditPack = false;
                break;


        }
        if (!isCreditPack)
        {
            Title.text = data.Title;
        }
        else
        { 
            // For example, the first pack with a bonus of 250000 passes 1250000 to RUText.
            Title.text = (packAmount + LootboxController.instance.BonusRUAmount(SKU)).RUText();
        }
        confirmButton.interactable = true;
    }

    /// <summary>
    /// Hides the background at once, while the popup leaves through its "Exit" animation.
    /// </summary>
    public void Close()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("Exit");
        popupBG.SetActive(false);
    }
}
