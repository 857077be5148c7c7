/*
 * At Start, unlocks levelToUnlock and saves only if every level listed in finishedLevels is marked
 * finished, so an empty list unlocks it unconditionally; it does nothing per frame.
 */
using UnityEngine;

public class UnlockLevelWhenLevelsComplete : MonoBehaviour
{
    public string[] finishedLevels;
    public string levelToUnlock;

	void Start ()
    {
        bool ok = true;

        for(int i = 0; i < finishedLevels.Length; i++)
        {
            if(ShipController.control.FindLevelDataByTag(finishedLevels[i]).finishedLevel == false)
            {
                ok = false;
                break;
            }
        }


        if(ok)
        {
            ShipController.control.FindLevelDataByTag(levelToUnlock).unlocked = true;
            ShipController.control.Save();
        }
	}
	
	void Update ()
    {
		
	}
}
