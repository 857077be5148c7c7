using UnityEngine;
using DarkTonic.MasterAudio;

public class LightningDrone : CombatDrone
{
	// Update is called once per frame
	void Update ()
	{
		base.Update ();
		if (ReadyToFire())
		{
		}
	}
}
