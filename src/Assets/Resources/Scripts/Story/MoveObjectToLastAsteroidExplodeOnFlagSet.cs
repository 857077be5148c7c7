using UnityEngine;

public class MoveObjectToLastAsteroidExplodeOnFlagSet : BaseFlagWatcher 
{
	public Transform objectToMove;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			if (CombatController.combatcontroller.AsteroidExplodeReady())
			{
				objectToMove.transform.position = CombatController.combatcontroller.LastAsteroidDeadPosition();
				
				gameObject.SetActive(false);
			}
		}
	}
}
