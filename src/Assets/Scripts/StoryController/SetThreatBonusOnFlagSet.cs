using UnityEngine;

public class SetThreatBonusOnFlagSet : BaseFlagWatcher {
	public int bonusValue;
	private ThreatSpawn ts;

	// Use this for initialization
	void Start () {
		base.Start ();
		ts=FindObjectOfType<ThreatSpawn>();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update ();
		if (spent) {
			print("Jacking up threat level by "+bonusValue);
			ts.threatBonus+=bonusValue;
			this.gameObject.SetActive(false);
		}
	}
}
