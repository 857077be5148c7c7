/*
 * While a collider with the given tag is inside this trigger, a timer grows. Each time the timer
 * passes RechargeTime, it plays the stun effect and adds a share of the ship's maximum fuel to the
 * current fuel, capped at that maximum.
 */
using UnityEngine;

public class RechargePlayerWithinTrigger : MonoBehaviour {
	public string TagToCheck = "Player";
	public float percentageToRecharge = .08f;
	public float RechargeTime = 5;
	public float rechargeEffectTime = 1;
	bool rechargePlayer;
	float RechargeTimer;
	bool inRange;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(inRange) {
			RechargeTimer += Time.deltaTime;
		}
		// Exit does not reset the timer, so time in range adds up across visits. Example: maximum
		// 200, share .08, fuel 190 gives 206, which is clamped to 200.
		if(RechargeTimer > RechargeTime) {
			ShipGraphics.instance.PlayStunEffect(rechargeEffectTime);
			ShipController.control.gameFuel = Mathf.Clamp(ShipController.control.gameFuel + (ShipController.control.ShipFuel() * percentageToRecharge), 0, ShipController.control.ShipFuel());
			RechargeTimer = 0;
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if(col.CompareTag(TagToCheck)) {
			inRange = true;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(col.CompareTag(TagToCheck)) {
			inRange = false;
		}
	}
}
