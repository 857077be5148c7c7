using UnityEngine;

public class FreezePlayersVelocityOnFlagSet : BaseFlagWatcher {

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	void Update () 
	{
		base.Update();
		if (spent)
		{
			SetStaticShipObject.rigidbody.velocity = Vector3.zero;
			gameObject.SetActive(false);
		}
	}
}
