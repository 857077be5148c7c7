/*
 * Runs the cosmetics screen. Switching category clears the current item list with staggered exit
 * animations, then fills it with one animated entry for each cosmetic that can be bought or is
 * owned. Clicks, equips, purchases and reclaims go to CosmeticController and are announced through
 * events. Clearing and adding share the cosmeticListReady flag and the floater delay: new entries
 * wait until the old ones are gone, and each entry's animation starts a little after the previous
 * one. Enabling or disabling this component turns the preview scene on or off with it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using TMPro;

public class CosmeticGUI : MonoBehaviour
{
	[Header ("Cosmetics")]
	public TextMeshProUGUI cosmeticListHeader;
	public GameObject cosmeticList, cosmeticListItemPrefab;
	public float cosmeticListBaseAnimationTime;
	public GameObject cosmeticPreview;
	public GameObject cosmeticEmptyListMessage;
	public Sprite cosmeticButtonActive, cosmeticButtonInactive;
	public UnityEngine.UI.Image cosmeticButtonInventory, cosmeticButtonAntennas, cosmeticButtonSkins, cosmeticButtonTrails, cosmeticButtonCrates,cosmeticButtonToppers, cosmeticButtonProjectiles;
	/// <summary>
	/// False while old list entries are still animating out. While it is false, category switches
	/// are ignored and new entries wait.
	/// </summary>
	protected bool cosmeticListReady = true;

	[Header ("Category Strings")]
	public string InventoryString = "Your Inventory";
	public string TrailString = "Ship Trails";
	public string AntennaString = "Antennas";
	public string ShipSkinString = "Ship Skins";
	public string ProjectilesString = "Custom Projectiles";
	public string TopperString = "Toppers";

	protected GameObject cosmeticListItem;
	protected CosmeticGUIItem cgi;
	/// <summary>
	/// Running animation delay shared by ClearCosmeticList and AddCosmeticItemToList, used to
	/// stagger entries one after another.
	/// </summary>
	protected float floater;
	// Start is called before the first frame update
	void Start() {
		cc = CosmeticController.instance;
	}

	private CosmeticController cc;

	/// <summary>
	/// Passing true to GetComponentInChildren also finds an inactive boat holder. Only the first
	/// CosmeticLoader marked as preview manager loads its loadout. After that, the screen opens on
	/// the Inventory category.
	/// </summary>
	public void Load() {
		CosmeticPreviewScene.instance.GetComponentInChildren<CosmeticBoatHolder> (true).allowMovement = true;
		CosmeticLoader[] cls = FindObjectsOfType<CosmeticLoader> ();
		for (int i = 0; i < cls.Length; i++) {
			if (cls [i].previewManager == true) {
				cls [i].LoadCosmeticLoadout (false);
				break;
			}
		}
		SwapCosmeticPanels (CosmeticType.Inventory);
	}

	private void OnEnable()
	{
		CosmeticPreviewScene.instance.Enable();
	}

	private void OnDisable()
	{
		CosmeticPreviewScene.instance.Disable();
	}

	//-----
	public System.Collections.IEnumerator AddCosmeticItemToList(string tag) {
		// Polls every 0.05 seconds until the old entries are destroyed. If the list is already
		// ready, StartCoroutine runs the body straight away, in call order.
		while (!cosmeticListReady) {
			yield return new WaitForSeconds (0.05f);
		}
		//Then create our new list item within the screen.
		cosmeticListItem = Instantiate(cosmeticListItemPrefab);
		cgi = cosmeticListItem.GetComponent<CosmeticGUIItem>();
		cgi.itemTag = tag;
		cgi.LoadInfo();
		cosmeticListItem.transform.SetParent(cosmeticList.transform);
		cosmeticListItem.transform.localScale = Vector3.one;
		cosmeticListItem.transform.localRotation = cosmeticList.transform.localRotation;
		// Setting z to 0 keeps the new entry in the list's plane after it is parented.
		cosmeticListItem.transform.localPosition = new Vector3(cosmeticListItem.transform.localPosition.x, cosmeticListItem.transform.localPosition.y, 0);
		cgi.enterList(floater);
		// Each entry enters 0.05 to 0.1 seconds after the one before it. Starting from 0, the
		// delays run roughly 0, 0.07, 0.15.
		floater += UnityEngine.Random.Range(0.05f, 0.1f);
		yield return null;
	}

	/// <summary>
	/// Exit delays count down from cosmeticListBaseAnimationTime. With a base of 0.3 and three
	/// entries, the delays are about 0.3, 0.22, 0.15, and any value that goes below zero is set
	/// back to 0.
	/// </summary>
	public void ClearCosmeticList() {
		floater = cosmeticListBaseAnimationTime;
		cosmeticListReady = false;
		foreach (Transform t in cosmeticList.transform) {
			t.gameObject.GetComponent<CosmeticGUIItem> ().removeFromList (floater);
			if (floater < 0f)
				floater = 0f;
			else if (floater > 0f)
				floater -= UnityEngine.Random.Range (0.05f, 0.1f);
		}
		// The floater only still equals the base when there were no entries to remove. In that
		// case the list is ready at once. Otherwise it stays not ready until
		// DeleteAllCosmeticListItemsIfReady clears it.
		if(floater == cosmeticListBaseAnimationTime)
			cosmeticListReady = true;
		floater = 0;
	}

	/// <summary>
	/// Does nothing unless every entry reports that it can be deleted. Then it destroys all entries
	/// together and marks the list ready.
	/// </summary>
	public void DeleteAllCosmeticListItemsIfReady()
	{
		foreach (Transform t in cosmeticList.transform)
		{
			if (!t.gameObject.GetComponent<CosmeticGUIItem>().deleteable)
				return;
		}
		foreach (Transform t in cosmeticList.transform)
			Destroy(t.gameObject);
		cosmeticListReady = true;
	}

	internal void CosmeticClicked(string itemTag)
	{
        SelectedItemChanged(itemTag);
        LoadCosmeticPreview(itemTag);
    }

    public void LoadCosmeticPreview(string tag)
    {
        var cos = CosmeticController.instance.cosmeticByTag(tag);
        // A tag with no matching cosmetic is sent to the preview as an empty tag.
        if (cos == null)
        {
            tag = string.Empty;
        }
        CosmeticPreviewPanel.instance.setItem(tag);
    }

    public void LoadEquippedPreview()
    {
        if (CosmeticPreviewPanel.instance != null)
        {
            CosmeticPreviewPanel.instance.setItem(string.Empty);
        }
    }

    public void ManageCosmeticListItemEquippedStatus(string item) {
		CosmeticItem cos = CosmeticController.instance.findByTag (item);
		if (cos != null)
			EquippedItemChanged (item, cos.typeOfCosmetic);
	}

	public void LoadEmptyCosmetics() {
		cosmeticEmptyListMessage.SetActive (true);
	}

	public void manageCosmeticCatSwap(CosmeticType cat) {
		cosmeticButtonInventory.sprite = cosmeticButtonInactive;
		cosmeticButtonAntennas.sprite = cosmeticButtonInactive;
		cosmeticButtonSkins.sprite = cosmeticButtonInactive;
		cosmeticButtonTrails.sprite = cosmeticButtonInactive;
		switch (cat) {
		case CosmeticType.RocketTrail:
			cosmeticListHeader.text = TrailString;
			cosmeticButtonTrails.sprite = cosmeticButtonActive;
			break;
		case CosmeticType.Antenna:
			cosmeticListHeader.text = AntennaString;
			cosmeticButtonAntennas.sprite = cosmeticButtonActive;
			break;
		case CosmeticType.Skin:
			cosmeticListHeader.text = ShipSkinString;
			cosmeticButtonSkins.sprite = cosmeticButtonActive;
			break;
            case CosmeticType.Projectile:
                cosmeticListHeader.text = ProjectilesString;
                cosmeticButtonProjectiles.sprite = cosmeticButtonActive;
                break;
            case CosmeticType.Topper:
            cosmeticListHeader.text = TopperString;
            cosmeticButtonToppers.sprite = cosmeticButtonActive;
            break;
        case CosmeticType.Inventory:
				cosmeticListHeader.text = InventoryString;
				cosmeticButtonInventory.sprite = cosmeticButtonActive;
				break;
			}
	}

	// This function gets called whenever an item is purchased
	internal void CosmeticPurchased(string id)
	{
        CosmeticPreviewPanel.instance.CosmeticPurchased(id);
        // call item purchased callback
        ItemPurchase(id);
    }

	/// <summary>
	/// Ignored while an earlier clear is still animating. A switch clears the selection and
	/// preview, updates the header and buttons, and then adds entries.
	/// </summary>
	public void SwapCosmeticPanels(CosmeticType costype) {
		if (!cosmeticListReady)
			return;
		//Destroy all of the previous items in the list.
		ClearCosmeticList ();
        //Clear the preview...
        CosmeticClicked(string.Empty);
		//Now get a new list of items.
		CosmeticItem[] itemsToShow = CosmeticController.instance.cosmeticsByCategory(costype);
		//Also update the header to show what type of cosmetic this is.
		manageCosmeticCatSwap(costype);
		if(costype == CosmeticType.Inventory)
        {
            LoadEquippedPreview();
        }
	    // An empty array shows the empty-list message instead of entries.
	    if (itemsToShow != null && itemsToShow.Length == 0)
        {
            LoadEmptyCosmetics();
	    }
        else
        {
            cosmeticEmptyListMessage.SetActive(false);
			//Now create all of the list items.
			//No need to recreate all of the cosmetics, just go off the ones that exist for this already.

			floater = 0;
			for (int temp = 0; temp < itemsToShow.Length; temp++) {
				// Lists only items that can be bought with either currency, or that the player
				// owns at least one of.
				if (itemsToShow [temp].CanBePurchased || itemsToShow[temp].CanBePurchasedUsingRU || CosmeticController.instance.quantityByTag(itemsToShow[temp].tag) > 0)
					StartCoroutine (AddCosmeticItemToList(itemsToShow[temp].tag));
			}
		}
	}

	/// <summary>
	/// Flips the equipped state, then raises EquippedItemChanged so listeners can refresh that
	/// item's type.
	/// </summary>
	internal void ToggleEquipped(string itemTag)
	{
		if (CosmeticController.instance.equippedByTag(itemTag))
		{
			CosmeticController.instance.UnEquipItem(itemTag);
		}
		else
		{
			CosmeticController.instance.EquipItem(itemTag);
		}
		ManageCosmeticListItemEquippedStatus(itemTag);
	}

	/// <summary>
	/// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public event System.Action<string> SelectedItemChanged = delegate { };
	public event System.Action<string, CosmeticType> EquippedItemChanged = delegate { };

	public event System.Action<string> ItemPurchase = delegate { };
	public event System.Action<string> ItemSold = delegate { };

	internal void ReclaimItem (string itemTag)
	{
		CosmeticItem cos = CosmeticController.instance.findByTag(itemTag);
        // If the item is the one equipped for its type, listeners are told before the controller
        // reclaims it.
        if (CosmeticController.instance.equipped.ContainsKey(cos.typeOfCosmetic) && CosmeticController.instance.equipped[cos.typeOfCosmetic] == itemTag)
        {
            EquippedItemChanged(itemTag, cos.typeOfCosmetic);
        }
		CosmeticController.instance.ReclaimItem(itemTag);
		ItemSold(itemTag);
        // The preview is refreshed last, after the controller has reclaimed the item and ItemSold
        // has been raised.
        CosmeticPreviewPanel.instance.UpdateInformation();
	}
}
