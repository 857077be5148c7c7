/*
 * Each time it is enabled, fills the one-core and five-core buttons with the store title and price
 * for their product ids, with the price printed smaller and bold on a second line.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DeathShopGUI : MonoBehaviour {

	public TextMeshProUGUI oneNanoCoreText;
	public TextMeshProUGUI fiveNanoCoreText;

	private string oneNanoCoreSKU = "onenanocore";
	private string fiveNanoCoreSKU = "fivenanocores";
		
	void OnEnable () {
		
		PurchaseData tempData = PurchaseHandler.instance.GetPurchaseDataByID(oneNanoCoreSKU);
		if(tempData != null){
			oneNanoCoreText.text = tempData.Title + "\n<size=-5><b>"+tempData.Price + "</b></size>";
		}else{
			// When a product has no data, its label keeps its previous text.
			Debug.Log("Some issue with purchase handler??");
		}
        tempData = PurchaseHandler.instance.GetPurchaseDataByID(fiveNanoCoreSKU);
        if (tempData != null)
        {
            fiveNanoCoreText.text = tempData.Title + "\n<size=-5><b>" + tempData.Price + "</b></size>";
        }else{
            Debug.Log("Some issue with purchase handler >:");
        }
	}
}
