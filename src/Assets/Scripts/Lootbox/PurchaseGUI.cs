/*
 * Store panel. Enabling it reloads every active purchase button and shows the main background. Buy
 * forwards a SKU to PurchaseHandler. The success and failure methods show their popups over
 * popupBG, and Close animates out and hides both backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseGUI : MonoBehaviour, LootboxInterface
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        Load();
    }

    public void UpdatePurchaseButtons()
    {
        // Only active buttons are found and refreshed.
        LootboxGUIPurchaseButton[] buttons = FindObjectsOfType<LootboxGUIPurchaseButton>();
        foreach (var button in buttons)
        {
            button.Load();
        }
    }

    public void Load()
    {
        UpdatePurchaseButtons();
        mainBG.SetActive(true);
    }

    public void disableMe()
    {
        // Deactivates the whole root object of this hierarchy, not only this panel.
        transform.root.gameObject.SetActive(false);
    }


    public void Close()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("Exit");
        popupBG.SetActive(false);
        mainBG.SetActive(false);
        


    }

    public void Buy(string SKU)
    {
        PurchaseHandler.instance.PurchaseLootbox(SKU);
    }

    public void OpenPurchaseFailure()
    {
        purchaseFailedPanel.SetActive(true);
        popupBG.SetActive(true);
    }

    public void OpenPurchaseSuccessful(string SKU)
    {
        purchaseConfirmedPanel.SetActive(true);
        popupBG.SetActive(true);
        // The panel is activated before Load is called.
        purchaseConfirmedPanel.GetComponent<LootboxGUIPopupPurchaseConfirmedBox>().Load(SKU);
    }

    public GameObject purchaseConfirmedPanel;
    public GameObject purchaseFailedPanel;
    public GameObject popupBG;
    public GameObject mainBG;
}
