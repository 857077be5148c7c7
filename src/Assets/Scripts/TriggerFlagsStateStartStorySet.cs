/*
 * Plays a list of stories one at a time as a set of flags become set. Start resolves each flag by
 * tag and wraps each story entry in a queuer. Update watches the flags, and each flag that newly
 * becomes set marks itself spent and runs the next queuer not yet run. The Nth flag to fire
 * therefore plays the Nth unplayed story in list order, whichever flag it was. With
 * disableOnStartIfFlagsSet, the component turns itself off when every flag is already set;
 * otherwise it skips one story for each flag already set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerFlagsStateStartStorySet : MonoBehaviour
{
    [System.Serializable]
    public class StoryTagItem
    {
        public string storyTag;
        public bool useFeedSystem = false;
        public bool delayStart = false;
        public float delayTime = 0f;
    }

    [System.Serializable]
    public class StoryTagItemQueuer : MonoBehaviour
    {
        public string storyTag;
        public bool useFeedSystem;
        public bool delayStart;
        public float delayTime;
        public bool ran;

        /// <summary>
        /// The item is marked before queueing, so StartNextStory moves past it even when a dead
        /// player stops the story from being queued.
        /// </summary>
        public void Run()
        {
            ran = true;
            QueueStory();
        }

        public void QueueStory()
        {
            if(CombatController.combatcontroller.IsPlayerDead() == false)
            {
                StoryController.controller.QueueStory(storyTag, useFeedSystem);
            }
        }
    }

    [System.Serializable]
    public class FlagItem
    {
        public string flagTag;
        [HideInInspector]
        public StoryFlag flag;
        [HideInInspector]
        public bool spent;
    }

    public FlagItem[] flags;
    public StoryTagItem[] storyTags;
    public bool disableOnStartIfFlagsSet = false;
    public bool dontPlayStoryOnStartIfSet = false;

    protected string currentStoryTag;
    protected bool currentUseFeedSystem;

    [HideInInspector]
    public List<StoryTagItemQueuer> storyTagsQueue = new List<StoryTagItemQueuer>();
    
    /// <summary>
    /// Stays true only if every flag is already set at Start; with no flags at all it also stays
    /// true.
    /// </summary>
    protected bool setComplete = true;

    void Start()
    {
        int ignoredTotal = 0;
        for(int i = 0; i < flags.Length; i++)
        {
            flags[i].flag = StoryController.controller.findFlagByTag(flags[i].flagTag);
            if(flags[i].flag.set && disableOnStartIfFlagsSet)
            {
                ignoredTotal++;
                // Without disableOnStartIfFlagsSet, flags already set stay unspent, so Update
                // fires them on its first frame and plays the first stories.
                flags[i].spent = true;
            }

            if(!flags[i].flag.set)
            {
                setComplete = false;
            }
        }

        if(disableOnStartIfFlagsSet && setComplete)
        {
            this.gameObject.SetActive(false);
            return;
        }

        storyTagsQueue = new List<StoryTagItemQueuer>();
        for(int i = 0; i < storyTags.Length; i++)
        {
            StoryTagItemQueuer item = new StoryTagItemQueuer();
            item.storyTag = storyTags[i].storyTag;
            item.useFeedSystem = storyTags[i].useFeedSystem;
            item.delayStart = storyTags[i].delayStart;
            item.delayTime = storyTags[i].delayTime;
            // Example: three flags with one already set mark the first story entry as already run,
            // leaving two entries for the two remaining flags.
            if(ignoredTotal > 0 && disableOnStartIfFlagsSet)
            {
                ignoredTotal--;
                item.ran = true;
            }
            storyTagsQueue.Add(item);
        }
    }

    void Update()
    {
        if(CombatController.combatcontroller.IsPlayerDead())
        {
            return;
        }
        for(int i = 0; i < flags.Length; i++)
        {
            if(flags[i].flag.set && flags[i].spent == false)
            {
                flags[i].spent = true;
                StartNextStory();
            }
        }
    }

    void StartNextStory()
    {
        foreach(StoryTagItemQueuer q in storyTagsQueue)
        {
            if(q.ran == false)
            {
                q.Run();
                return;
            }
        }
    }
}
