/*
 * Drives on-screen objectives from story flags. Start looks up each entry's watched and removal
 * flags by tag, caches the ones it finds in a dictionary, and marks an entry inactive if its
 * watched flag is missing or its removal flag already holds the removal value. Each frame, Update
 * adds an entry's text once when its watched flag reaches the wanted value. It removes the text
 * and deactivates the entry when its removal flag matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryObjectiveController : MonoBehaviour
{
    public StoryObjectiveData[] objectiveText;
    public bool debug = true;

    /// <summary>
    /// Tag-to-flag cache shared by all entries; each tag is added once, so entries watching the
    /// same tag read the same flag.
    /// </summary>
    private Dictionary<string, StoryFlag> flags = new Dictionary<string, StoryFlag>();

    void Start()
    {
        StoryFlag flag;

        foreach(StoryObjectiveData objectData in objectiveText)
        {
            flag = StoryController.controller.findFlagByTag(objectData.tagToWatch);
            objectData.active = true;

            if(flag != null)
            {
                if(flags.ContainsKey(objectData.tagToWatch) == false) {
                    flags.Add(objectData.tagToWatch, flag);
                }

                // The removal flag is only looked up when the watched flag exists, so entries
                // whose watched flag is missing never register their removal tag.
                flag = StoryController.controller.findFlagByTag(objectData.removeTagWhen);
                if(flag != null)
                {
                    if(flags.ContainsKey(objectData.removeTagWhen) == false) {
                        flags.Add(objectData.removeTagWhen, flag);
                    }
                }
            }
            else
            {
                objectData.active = false;
            }

        }

        // This runs as a second pass after all lookups, so an entry can be deactivated by a
        // removal tag that another entry registered.
        foreach(StoryObjectiveData objectData in objectiveText)
        {
            if(flags.ContainsKey(objectData.removeTagWhen) && flags[objectData.removeTagWhen].set == objectData.removeTagValue)
            {
                objectData.active = false;
            }
        }
    }
    
    void Update()
    {
        // Objectives are not tracked while the main menu is up.
        if(ShipController.control.isMainMenu)
        {
            return;
        }

        if(StoryObjective.instance != null)
        {
            foreach(StoryObjectiveData objectData in objectiveText)
            {
                if(objectData.active)
                {
                    if(debug)
                    {
                        if(flags.ContainsKey(objectData.tagToWatch) == false)
                        {
                            Debug.Log("No Flag called " + objectData.tagToWatch);
                        }
                        if(flags.ContainsKey(objectData.removeTagWhen) == false)
                        {
                            Debug.Log("No Flag called on removal " + objectData.removeTagWhen);
                        }
                    }
                
                    // objectivesent keeps the text from being added again on later frames while
                    // the flag stays at the wanted value.
                    if(objectData.objectivesent == false && flags[objectData.tagToWatch].set == objectData.tagValue)
                    {
                        objectData.objectivesent = true;
                        StoryObjective.instance.AddObjective(objectData.Text);
                    }

                    if(flags[objectData.removeTagWhen].set == objectData.removeTagValue)
                    {
                        // we no longer need this displayed either, delete it
                        objectData.active = false;
                        StoryObjective.instance.RemoveObject(objectData.Text);
                    }
                }
            }
        }
    }
}
