/*
 * When the inherited flag watch is spent, unlocks the level named by levelTagToUnlock and
 * optionally marks the current level finished. It saves once after both changes, then deactivates
 * itself.
 */
using UnityEngine;

public class UnlockNextLevel : BaseFlagWatcher
{
    public string levelTagToUnlock;
    public bool markCurrentLevelComplete;

    void Start ()
    {
        base.Start();
	}
	

	void Update ()
    {
        base.Update();
        if(spent)
        {
            if(markCurrentLevelComplete)
            {
                ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag).finishedLevel = true;
            }
            ShipController.control.FindLevelDataByTag(levelTagToUnlock).unlocked = true;
            ShipController.control.Save();
            this.gameObject.SetActive(false);
        }
	}
}
