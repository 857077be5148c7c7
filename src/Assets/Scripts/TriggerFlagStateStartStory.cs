/*
 * Starts a tagged story when the inherited flag watch is spent, the story is not locked and the
 * player is alive. The story starts either at once or after TimeToStart seconds via Invoke. On
 * firing, the component deactivates itself and can write setFlagTo into the cached flag.
 */
using UnityEngine;

public class TriggerFlagStateStartStory : BaseFlagWatcher
{
    public bool setHealth = false;
    public float hullValue = 0f;
    public bool setShield = false;
    public float shieldValue = 0f;
    public bool delayStart = false;
    public float TimeToStart = 0f;
    public bool useFeedSystem = false;
    public string storyTag;

    public bool setFlagAfterTrigger;
    public bool setFlagTo;

    void Start ()
    {
        base.Start();
	}
	

	void Update ()
    {
        base.Update();
        // Both branches use the same gate; they differ only in whether DelayedStart runs now or is
        // scheduled.
        if(spent && delayStart == false && StoryController.controller.StoryLocked() == false && CombatController.combatcontroller.IsPlayerDead() == false)
        {
            DelayedStart();
            this.gameObject.SetActive(false);
            if(setFlagAfterTrigger)
            {
                flagCache.set = setFlagTo;
            }
        }
        else
        if(spent && delayStart == true && StoryController.controller.StoryLocked() == false && CombatController.combatcontroller.IsPlayerDead() == false)
        {
            Invoke("DelayedStart", TimeToStart);
            this.gameObject.SetActive(false);
            if(setFlagAfterTrigger)
            {
                flagCache.set = setFlagTo;
            }
        }
    }

    /// <summary>
    /// The health and shield overrides apply even if the player has died in the meantime; only the
    /// story queueing checks the player again.
    /// </summary>
    void DelayedStart()
    {
        if(setHealth)
        {
            ShipController.control.gameHealth = hullValue;
        }
        if(setShield)
        {
            ShipController.control.gameShield = shieldValue;
        }

        if(CombatController.combatcontroller.IsPlayerDead() == false)
        {
            StoryController.controller.QueueStory(storyTag, useFeedSystem);
        }
    }
}
