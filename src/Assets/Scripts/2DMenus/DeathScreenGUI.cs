/*
 * Runs the death screen. It shows the player's respawn core count and resource count, and either
 * spends a core or opens the core shop. Both counts are polled every frame, but the text is only
 * rewritten when a value differs from the cached one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DeathScreenGUI : MonoBehaviour {

    public TextMeshProUGUI nanocoreCount;
    public Image[] nanocoreColourUpdates;
    public Color nanocoreAvailableColour;
    public Color nanocoreUnavailableColour;
    public GameObject nanocoreShopPopup;
    public TextMeshProUGUI nanoRUReadout;
    protected string nanoRUReadoutOriginal;
    public Button useNanocoreButton;
    public GameObject cantUseNanocoreMessage;

    /// <summary>
    /// These start at -1 so the first comparison fails for any non-negative count and the text is
    /// written once.
    /// </summary>
    private int nanocorecount = -1;
    private int RUCount = -1;

    private void Awake()
    {
        // The readout's starting text is kept as a template, and its "*ru*" marker is replaced on
        // each redraw.
        nanoRUReadoutOriginal = nanoRUReadout.text;
    }

    private void OnEnable()
    {
        UpdateNanocoreCount();
        UpdateNanoRUCount();
        if (CombatController.combatcontroller.CanUseNanoCore())
        {
            useNanocoreButton.interactable = true;
        }
        else
        {
            // When no core can be used, the button is hidden and a message is shown in its place.
            useNanocoreButton.gameObject.SetActive(false);
            cantUseNanocoreMessage.SetActive(true);
        }
    }

    private void Update()
    {
        UpdateNanocoreCount();
        UpdateNanoRUCount();
    }

    public void UseNanocore()
    {
        // With no cores, the shop popup opens instead of a respawn.
        if(LootboxController.instance.RespawnCores==0){
            ShowNanocoreShopPopup();
            return;
        }
        PlayerDiedAnimation pdaScript = SetStaticShipObject.ship.GetComponent<PlayerDiedAnimation>();
        pdaScript.UseNanocore();
        // The button is disabled after one use so a second tap cannot spend another core.
        useNanocoreButton.interactable = false;
    }

    public void UpdateNanocoreCount()
    {
        if (nanocorecount == LootboxController.instance.RespawnCores)
        {
            return;
        }
        nanocorecount = LootboxController.instance.RespawnCores;
        nanocoreCount.text = LootboxController.instance.RespawnCores.ToString();
        for(int i = 0; i < nanocoreColourUpdates.Length; i++){
            if(LootboxController.instance.RespawnCores>0){
                nanocoreColourUpdates[i].color = nanocoreAvailableColour;
            }else{
                nanocoreColourUpdates[i].color = nanocoreUnavailableColour;
            }
        }
    }

    public void UpdateNanoRUCount()
    {
        if(RUCount == ShipController.control.gameResources){
            return;
        }
        RUCount = ShipController.control.gameResources;
        // N0 adds group separators and drops decimals, so 12345 becomes "12,345" in an English
        // culture.
        nanoRUReadout.text = nanoRUReadoutOriginal.Replace("*ru*", string.Format("{0:N0}", ShipController.control.gameResources));
    }

    public void ShowNanocoreShopPopup()
    {
        nanocoreShopPopup.SetActive(true);
    }

    public void CloseNanocoreShopPopup()
    {
        // Redraws the count in case a purchase changed it, then lets the popup's Animator play its
        // exit.
        UpdateNanocoreCount();
        nanocoreShopPopup.GetComponent<Animator>().SetTrigger("Exit");
    }

    public void BuyNanocore(string purchaseID)
    {
        PurchaseHandler.purchase(purchaseID);
        CloseNanocoreShopPopup();
    }
}
