using UnityEngine;

public class SetFlagWhenCargoLevel : BaseFlagWatcher {
	public bool setFlagTo;
	public float cargoPercentage=1.00f;

	// Use this for initialization
	void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	void Update () {
		if (((ShipController.control.gameCargo / ShipController.control.ShipCargo ())) >= cargoPercentage) {
			flagCache.set=setFlagTo;
			this.gameObject.SetActive(false);
		}
	}
}
