using UnityEngine;

public class GantryResourceScript : MonoBehaviour {
	public float activationDistance = 3;
	public float startTransferTimer;
	float transferTimer;
	public float percentagePerSecond;
	public GameObject resourceObject;
	IResourceTransfer resourceReceiver;
	Transform transformcache;
	float transferAmountPerSecond;
	float dockCache;
	float resourceCache;
	bool recalcCargo;

	// Use this for initialization
	void Start () {
		resourceReceiver = resourceObject.GetComponent<IResourceTransfer>();
		if(resourceReceiver == null) {
			gameObject.SetActive(false);
		}
		transformcache = transform;
		transferTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(resourceReceiver.ResourceTransferFinished()) {
			gameObject.SetActive(false);
		}
		if(Vector3.Distance(transformcache.position, SetStaticShipObject.shipTransformCache.position) < activationDistance) {
			transferTimer += Time.deltaTime;
			if(transferTimer > startTransferTimer) {
				if(recalcCargo) {
					CalculateTransfer();
					recalcCargo = false;
				}
				dockCache = System.Convert.ToInt32(transferAmountPerSecond * Time.deltaTime);
				if(dockCache < 0) {
					dockCache = 0;
				}
				float cargoCache = ShipController.control.ShipCargo() * percentagePerSecond * Time.deltaTime;
				if(cargoCache < 0) {
					cargoCache = 0;
				}
				resourceCache += System.Convert.ToInt32(dockCache);
				if((ShipController.control.gameResources - System.Convert.ToInt32(dockCache)) <= 0 || ShipController.control.gameCargo - cargoCache <= 0) {
					if(resourceReceiver.AcceptResources(ShipController.control.gameResources)) {
						ShipController.control.gameResources = 0;
						ShipController.control.gameCargo = 0;
						resourceCache = 0;
					}
				} else if(resourceReceiver.AcceptResources(System.Convert.ToInt32(dockCache))) {
					ShipController.control.gameResources -= System.Convert.ToInt32(dockCache);
					ShipController.control.gameCargo -= cargoCache;
				}
			}
		} else {
			transferTimer = 0;
			recalcCargo = true;
		}
	}
	
	void CalculateTransfer() {
		//how much (in points) do we lose in cargo per second
		float recalcCargo = ShipController.control.ShipCargo() * percentagePerSecond;
		//how much time should this take at the standard rate
		float timeTakenAtStandardRate = ShipController.control.gameCargo / recalcCargo;
		//so to transfer all of the resources equally we need to divide x (juicy resource amount) by this rate
		transferAmountPerSecond = (int) (ShipController.control.gameResources / timeTakenAtStandardRate);
	}
}
