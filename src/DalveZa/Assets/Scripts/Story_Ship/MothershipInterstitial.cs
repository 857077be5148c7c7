using UnityEngine;

public class MothershipInterstitial : MonoBehaviour {
    bool interstitialshown = false;
    // Use this for initialization
    void Start () {
        // Only logging this if we are starting up the mothership from a level (i.e. through multiple scenes such as the deposition level, or the lose -> try again
        if (ShipController.control != null)
        {
            if (ShipController.control.isInLevel)
            {
                AdHandler.ads.RequestInterstitial();
                ShipController.control.isInLevel = false;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		if (!interstitialshown && AdHandler.ads.AdFinished()) {
            AdHandler.ads.DisplayInterstitial();
            interstitialshown = true;
        }
	}
}
