/*
 * When the inherited watch is spent and the player is alive, saves the flag state for the current
 * level once, then deactivates.
 */
using UnityEngine;

public class StoryIndividualFlagCheckpoint : BaseFlagWatcher
{

	void Start ()
    {
        base.Start();
	}
	

	void Update ()
    {
        base.Update();
        if(spent && CombatController.combatcontroller.IsPlayerDead() == false)
        {
            StoryController.controller.SaveSingleFlag(LevelController.levelcontroller.levelTag, flag, triggerState);
            this.gameObject.SetActive(false);
        }
	}
}
