/*
 * Starts a story book once the player's ship comes within triggerDistance while every watched flag
 * has matched its wanted value, then sets a list of flags after that book has finished. Checks run
 * every checkEverySeconds rather than every frame, compare squared distances, and do not fire
 * while the GUI shows a story or the player is dead. The small serializable classes at the end
 * hold the flag data that StoryController and StoryFrame also use.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryDistanceTrigger : MonoBehaviour {
    private bool goodtogo;

    

    private bool storyTold;
    
    public bool spent; //triggers the instant the object is within distance of the player.

    public float triggerDistance;
    //cached squared Distance for faster comparison
    private float squaredTriggerDistance;

    private float checkTimer;
    public float checkEverySeconds = 0.5f;


    /// <summary>
    /// MemHolder to trigger code with magnitude checking
    /// </summary>
    Vector3 distanceMemHolder;

    [Tooltip("Triggers to watch. When all triggers are the listed value this trigger is valid to start the tagged book")]
    public StoryFlagWatcher[] triggersToWatch;

    [Tooltip("Triggers to set after being spent. Allows the book trigger to set others triggers for story event control")]
    public StoryFlagSetter[] triggersToSet;

    /// <summary>
    /// Live flag objects from the controller, in the same order as triggersToWatch so that index i
    /// pairs them.
    /// </summary>
    private List<StoryFlag> trigWatch;

    [Tooltip("Story tag to trigger ")]
    public string storyTrigger;

    /// <summary>
    /// The flag lookup is delayed 0.2 s through Invoke, and the list is created here first so it
    /// exists when FillTrigWatch runs. Until then Update sees an empty list and the flag check
    /// passes.
    /// </summary>
    void Start()
    {
        checkTimer = 0;
        Invoke("FillTrigWatch", 0.2f);

        trigWatch = new List<StoryFlag>();
        squaredTriggerDistance = triggerDistance * triggerDistance;
    }

    /// <summary>
    /// Stores whatever findFlagByTag returns, including null for a tag the current level lacks.
    /// </summary>
    private void FillTrigWatch()
    {
        foreach (StoryFlagWatcher w in triggersToWatch)
        {
            trigWatch.Add(StoryController.controller.findFlagByTag(w.tagToWatch));
        }
    }

    void Update()
    {
        if (spent == false)
        {

            checkTimer += Time.deltaTime;
            if (checkTimer > checkEverySeconds)
            {
                
                goodtogo = true;

                
                distanceMemHolder = SetStaticShipObject.ship.transform.position - transform.position;
                
                // A watcher that has matched once stays latched through flagSwitched and is not
                // checked again. The first unmatched watcher fails the check. Example: watchers
                // that want A true and B false, with both flags set, latch A and stop at B.
                for (int i = 0; i < trigWatch.Count; i++)
                {
                    if (triggersToWatch[i].flagSwitched == false)
                    {
                        if (trigWatch[i].set == triggersToWatch[i].triggerIfTrue)
                        {
                            triggersToWatch[i].flagSwitched = true;
                        }
                        else
                        {
                            goodtogo = false;
                            break;
                        }
                    }
                }
                if (distanceMemHolder.sqrMagnitude < squaredTriggerDistance && goodtogo
                    && !StoryController.controller.BusyWithStory()
                    && !CombatController.combatcontroller.IsPlayerDead())
                {
                        
                        StoryController.controller.LoadBook(storyTrigger);
                        spent = true;
                }
                checkTimer = 0;
                return;
            }
        }
        else if (storyTold==false)
        {
            // After the book starts, waits for the controller to unlock, then sets triggersToSet
            // exactly once.
            if (StoryController.controller.StoryLocked() == false)
            {
                storyTold = true;
                SetTriggersAfterSpent();
            }
        }
    }

    

    void SetTriggersAfterSpent()
    {
        foreach (StoryFlagSetter sfs in triggersToSet)
        {
            StoryController.controller.setFlagByTag(sfs.tag, sfs.setFlagTo);
            sfs.spent = true;
        }
    }

    
}

/// <summary>
/// Named on/off story state. The controller holds the live instances for each level, and triggers
/// read and write them directly.
/// </summary>
[System.Serializable]
public class StoryFlag
{
    public string tag;
    public bool set;
}

/// <summary>
/// One flag write: the tag and the value to give it. spent is marked after a distance trigger
/// applies it.
/// </summary>
[System.Serializable]
public class StoryFlagSetter
{
    public string tag;
    public bool setFlagTo;
    public bool spent;
}

[System.Serializable]
public class StoryFlagWatcher
{
    public string tagToWatch;
    /// <summary>
    /// Latches once the flag has matched triggerIfTrue.
    /// </summary>
    public bool flagSwitched;
    [Tooltip("What value will this flag watcher consider a valid state for the flag value")]
    public bool triggerIfTrue;

}
