/*
 * While the enable flag is set, selects combat music and locks the selection so it stays in place.
 * Once the disable flag is set, it unlocks the music and deactivates this object. The disable flag
 * is checked first, so it wins when both flags are set.
 */
using UnityEngine;

public class CombatMusicWhileFlagIsSet : MonoBehaviour {



	public string EnableFlagString;

	private StoryFlag enableFlag;

	public string DisableFlagString;

	private StoryFlag disableFlag;

	// Use this for initialization
	void Start () {
		enableFlag = StoryController.controller.findFlagByTag(EnableFlagString);
		disableFlag = StoryController.controller.findFlagByTag(DisableFlagString);
	}
	
	// Update is called once per frame
	void Update () {
	
		if (disableFlag.set)
		{
			AudioController.music.UnlockMusic();
			this.gameObject.SetActive(false);
		}else{
		
			if (enableFlag.set && !AudioController.music.IsMusicLocked())
			{
				AudioController.music.SetMusic("combat", false);
				AudioController.music.LockMusicSelection();
			}
		
		}
	
	}
}
