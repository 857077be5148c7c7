using UnityEngine;

public class AddResources : BaseFlagWatcher {

	public int rewardResources;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			ShipController.control.AddResources (rewardResources, true);
			gameObject.SetActive(false);
		}
	}
}
