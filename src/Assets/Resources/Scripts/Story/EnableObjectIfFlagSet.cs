using UnityEngine;

public class EnableObjectIfFlagSet : BaseFlagWatcher {

	public GameObject enableObject;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			enableObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}
}
