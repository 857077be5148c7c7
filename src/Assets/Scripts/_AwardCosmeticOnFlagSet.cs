using UnityEngine;

public class AwardCosmeticOnFlagSet : BaseFlagWatcher {

	public string cosmeticTag;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			if (CosmeticController.instance.quantityByTag(cosmeticTag) == 0)

			{
				CosmeticController.instance.PurchaseCosmeticComplete(cosmeticTag);
				CosmeticController.instance.AwardedCosmetic(cosmeticTag);
			}

			gameObject.SetActive(false);
		}
	}
}
