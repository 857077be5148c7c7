/*
 * Shows the ad-free and license flags every frame once both singletons exist.
 */
using UnityEngine;
using TMPro;

public class DebugLicense : MonoBehaviour {

	public TextMeshProUGUI text;

	void Update () {
		if(AdHandler.ads != null && ShipController.control != null){
        text.text = "Adfree bool: "+AdHandler.ads.Adfree+", haslicense bool: "+ShipController.control.hasLicense;
		}
	}
}
