using UnityEngine;

public class EnableBossModeOnFlagSet : BaseFlagWatcher
{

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
			CombatController.combatcontroller.bossMode = true;
			gameObject.SetActive(false);
		}
	}
}
