/*
 * Once the ship stays within activationDistance past the startTransferTimer delay, moves
 * percentagePerSecond of the ship's maximum fuel per second into the IFuelTransfer on fuelObject.
 * Fuel is deducted only when the combat controller has enough and the receiver accepts it. Leaving
 * range restarts the delay, and the object deactivates when the receiver is missing or reports
 * that it is complete.
 */
using UnityEngine;

public class GantryRefuelScript : MonoBehaviour {
	public float activationDistance = 3;
	public float startTransferTimer;
	float transferTimer;
	public float percentagePerSecond;
	public GameObject fuelObject;
	IFuelTransfer fuelReceiver;
	Transform transformcache;
	float tcache;

	// Use this for initialization
	void Start () {
		fuelReceiver = fuelObject.GetComponent<IFuelTransfer>();
		if(fuelReceiver == null) {
			gameObject.SetActive(false);
		}
		transformcache = transform;
		transferTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(fuelReceiver.FinishedComplete()) {
			gameObject.SetActive(false);
		}
		if(Vector3.Distance(transformcache.position, SetStaticShipObject.shipTransformCache.position) < activationDistance) {
			transferTimer += Time.deltaTime;
			if(transferTimer > startTransferTimer) {
				tcache = ShipController.control.ShipFuel() * percentagePerSecond * Time.deltaTime;
				if(CombatController.combatcontroller.checkFuel(tcache) && fuelReceiver.AcceptFuel(tcache)) {
					CombatController.combatcontroller.deductFuel(tcache);
				}
			}
		} else {
			transferTimer = 0;
		}
	}
}
