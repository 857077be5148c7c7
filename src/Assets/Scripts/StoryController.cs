/*
 * Runs the story system as one persistent controller. Callers queue story tags, and Update takes
 * one off the queue whenever no story is running. LoadBook or LoadBookForFeed then find that tag
 * in the current level's LevelStory and pass its frames one at a time to the story GUI. Full books
 * block player movement and may cloak the player, and they advance when ScreenClicked is called;
 * feed books post every frame on a timer through Invoke. Frames set named StoryFlag values, which
 * Save, Load and SaveSingleFlag copy to and from an XML file, and registered camera follow scripts
 * let frames move the main camera and hand it back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;


public class StoryController : MonoBehaviour
{
    public bool hasLoadedData = true;
    public List<CameraFollow> followScripts = new List<CameraFollow>();
    public List<FollowPlayer> followPlayerScripts = new List<FollowPlayer>();
    /// <summary>
    /// Pending story requests. Update takes them one at a time, and only while StoryLocked is
    /// false, so two books never start together.
    /// </summary>
    private Queue<StoryQueueItem> storyQueue = new Queue<StoryQueueItem>();
    /// <summary>
    /// Scratch item shared by QueueStory and Update. StoryQueueItem is a struct, so each Enqueue
    /// stores its own copy and later writes here do not change queued entries.
    /// </summary>
    private StoryQueueItem storyQueueItem;
    /// <summary>
    /// Single instance, set in Awake; other scripts reach the story system through this field.
    /// </summary>
    public static StoryController controller;
    public LevelStory[] levelStory;
    /// <summary>
    /// Book being played, or null between books; curFrame indexes its frames array.
    /// </summary>
    public StoryChapter currentBook;
    /// <summary>
    /// True once LerpMainCamera has stored the camera's starting position in origpos. enableFollow
    /// clears it so the next move records a fresh start.
    /// </summary>
    private bool cameraMoved = false;
    private Vector3 origpos;

    /// <summary>
    /// Set by NewLevel so that checkLevel loads the level's XML data only once after each level
    /// change.
    /// </summary>
    private bool newlevel=true;

    /// <summary>
    /// Index into levelStory for the current level, or -1 when no entry has the level's tag.
    /// </summary>
    private int curLevel;
    public string currentLevelString;

    private int curFrame;

    /// <summary>
    /// Local lock held while a book or feed plays. StoryLocked also counts an active GUI as locked.
    /// </summary>
    private bool isActive = false;

    public GameObject mainCamera;

    internal void LockStory()
    {
        isActive = true;
    }

    /// <summary>
    /// True when either the local lock is set or the GUI reports an active story. Update and
    /// StoryDistanceTrigger wait for this to turn false.
    /// </summary>
    public bool StoryLocked()
    {
        return isActive || (StoryGuiController2.storyGui != null && StoryGuiController2.storyGui.HasActiveStory());
    }

    /// <summary>
    /// Keeps the first instance alive across scene loads. Any later duplicate destroys its whole
    /// GameObject and returns before calling checkLevel.
    /// </summary>
    void Awake()
    {
       

        if (controller == null)
        {
            controller = this;
            DontDestroyOnLoad(this);
        }
        else if (controller != this)
        {
            Destroy(this.gameObject);
            return;
        }
        checkLevel();
        
    }
    
    /// <summary>
    /// Only records the request. Update starts it on a later frame once the story is unlocked.
    /// feedItem chooses the timed feed path instead of the click-through path.
    /// </summary>
    public void QueueStory(string storyTag, bool feedItem)
    {
        storyQueueItem.storyTag = storyTag;
        storyQueueItem.feedItem = feedItem;
        storyQueue.Enqueue(storyQueueItem);
    }

    public void Update()
    {
        if (!StoryLocked() && storyQueue.Count > 0)
        {
            // Locks before loading so that a later Update cannot start a second queued item while
            // this one plays.
            LockStory();
            storyQueueItem = storyQueue.Dequeue();
            if (storyQueueItem.feedItem)
            {
                LoadBookForFeed(storyQueueItem.storyTag);
            }
            else
            {
                LoadBook(storyQueueItem.storyTag);
            }
        }
    }


    /// <summary>
    /// Called by the GUI on a click once a frame's text is fully shown. It moves to the next frame
    /// if there is one; otherwise it marks the book told, releases the lock and movement, and
    /// closes the GUI. Example: with 3 frames and curFrame 1, 3 &gt; 2 holds, so curFrame becomes
    /// 2; at curFrame 2, 3 &gt; 3 fails and the book ends.
    /// </summary>
    public void ScreenClicked()
    {
        if (currentBook.frames.Length > curFrame + 1)
        {
            curFrame++;
            NextPage();
        }
        else
        {
            MovementControl.control.UnblockPlayerMovement();
            isActive = false;
            currentBook.told = true;
            EndBook();
        }
    }

    private void StartBook()
    {
        MovementControl.control.BlockPlayerMovement();
    }

    internal void ClearLock()
    {
        isActive = false;
    }

    /// <summary>
    /// Clears currentBook, gives movement back and hides the GUI. Outside the main menu it also
    /// uncloaks the player, whom LoadBook may have cloaked.
    /// </summary>
    public void EndBook()
    {
        currentBook = null;
        MovementControl.control.UnblockPlayerMovement();
        StoryGuiController2.storyGui.EndPerformance();
        if (!ShipController.control.isMainMenu)
        {
            CombatController.combatcontroller.SetCloakedStatus(false);
        }
    }

    public void NextPage()
    {
        LoadBookFrame();
    }

    /// <summary>
    /// Plays a book as feed items. It does not block movement, change the cloak or call
    /// StartPerformance; LoadBookFrameForFeed then posts every frame on its own timer. If the level
    /// or tag is not found, nothing happens.
    /// </summary>
    public void LoadBookForFeed(string storyTag)
    {
        bool bookAvailable = false;
        checkLevel();
        if (curLevel != -1)
        {
            currentBook = levelStory[curLevel].findStoryByTag(storyTag);
            if (currentBook != null)
            {
                bookAvailable = true;
                curFrame = 0;
            }
            if (bookAvailable)
            {
                isActive = true;
                LoadBookFrameForFeed();
            }
        }
    }

    
    /// <summary>
    /// Finds the tag in the current level's stories and, if found, opens the GUI. Outside the main
    /// menu it cloaks the player when allowCombat is false and uncloaks otherwise. It then blocks
    /// movement, locks, and shows frame 0; later frames come through ScreenClicked.
    /// </summary>
    public void LoadBook(string storyTag)
    {
        bool bookAvailable = false;
        // Refreshes the level index first, because the level may have changed since the last
        // lookup.
        checkLevel();
       
        //Find story book
        if (curLevel != -1)
        {
            currentBook = levelStory[curLevel].findStoryByTag(storyTag);
            if (currentBook != null)
            {
                bookAvailable = true;
                curFrame = 0;
            }
            if (bookAvailable)
            {
                StoryGuiController2.storyGui.StartPerformance();
                if (!ShipController.control.isMainMenu)
                {
                    if (currentBook.allowCombat)
                    {
                        CombatController.combatcontroller.SetCloakedStatus(false);
                    }
                    else
                    {
                        CombatController.combatcontroller.SetCloakedStatus(true);
                    }
                }
                MovementControl.control.BlockPlayerMovement();
                isActive = true;
                LoadBookFrame();
            }
        }
    }
    
    /// <summary>
    /// Recomputes curLevel whenever the LevelController's tag differs from currentLevelString, and
    /// drops the local lock when it does. On the first such lookup after NewLevel it also loads
    /// that level story's XML data. With no LevelController, nothing changes and curLevel keeps its
    /// old value.
    /// </summary>
    private void checkLevel()
    {
        
        if (LevelController.levelcontroller!=null && currentLevelString!= LevelController.levelcontroller.levelTag )
        {
            isActive = false;
            curLevel = findLevelByTag(LevelController.levelcontroller.levelTag);
            if (newlevel && curLevel != -1)
            {
                Debug.Log("levelstory length: " + levelStory.Length + ", curLevel: " + curLevel);
                levelStory[curLevel].LoadXMLData();
                newlevel = false; 
            }
        }
    }

    public void LoadBook(string storyTag, string frameTag)
    {
        
        isActive = true;
        
        StoryGuiController2.storyGui.StartPerformance();
    }

    /// <summary>
    /// Linear search that returns the first levelStory index whose levelTag equals tag, or -1.
    /// </summary>
    public int findLevelByTag(string tag)
    {
        int found = -1;
        for (int i=0;i<levelStory.Length;i++)
        {
            if (levelStory[i].levelTag == tag)
            {
                found = i;
                break;
            }
        }
        return found;
    }

    

    /// <summary>
    /// Sends the current frame to the GUI, then applies the frame's flag setters to the current
    /// level in order, so a later setter for the same tag wins.
    /// </summary>
    public void LoadBookFrame()
    {
        StoryGuiController2.storyGui.loadFrame(currentBook.frames[curFrame]);
        if (currentBook.frames[curFrame].setFlagOnFrame.GetLength(0) > 0)
        {
            foreach (StoryFlagSetter sfs in currentBook.frames[curFrame].setFlagOnFrame)
            {
                setFlagByTag(sfs.tag, sfs.setFlagTo);
            }
        }
    }
    /// <summary>
    /// Posts the current frame to the feed, applies its flags, then calls itself again after the
    /// GUI's feedItemBetweenDelay until the last frame is posted. After the last frame the book is
    /// marked told and cleared at once, but the lock holds 5 more seconds through SetInactive, so a
    /// queued book does not start immediately. Example: 3 frames give two delayed calls, then the 5
    /// s wait.
    /// </summary>
    public void LoadBookFrameForFeed()
    {
        StoryGuiController2.storyGui.AddFeedItem(currentBook.frames[curFrame]);
        if (currentBook.frames[curFrame].setFlagOnFrame.GetLength(0) > 0)
        {
            foreach (StoryFlagSetter sfs in currentBook.frames[curFrame].setFlagOnFrame)
            {
                setFlagByTag(sfs.tag, sfs.setFlagTo);
            }
        }
        if (currentBook.frames.Length > curFrame + 1)
        {
            curFrame++;
            Invoke("LoadBookFrameForFeed", StoryGuiController2.storyGui.feedItemBetweenDelay);
        }
        else
        {
            Invoke("SetInactive", 5f);
            currentBook.told = true;
            currentBook = null;
        }
    }
    private void SetInactive()
    {
        isActive = false;
    }

    /// <summary>
    /// Unlike StoryLocked, this ignores the local isActive lock and asks only the GUI.
    /// </summary>
    public bool BusyWithStory()
    {
        return StoryGuiController2.storyGui!=null && StoryGuiController2.storyGui.HasActiveStory();
    }


    /// <summary>
    /// Searches the current level only. Returns null when the level is unknown or the tag is
    /// absent.
    /// </summary>
    public StoryFlag findFlagByTag(string tag)
    {
        checkLevel();
        if (curLevel != -1)
        {
            foreach (StoryFlag sf in levelStory[curLevel].flags)
            {
                if (sf.tag == tag)
                {
                    return sf;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches a given level by mapping the LevelCode to its tag, without calling checkLevel.
    /// Returns null for an unmapped code, an unknown level tag or a missing flag; only the first
    /// level with a matching tag is searched.
    /// </summary>
    public StoryFlag findFlagByTag(LevelCode level, string tag)
    {
        string levelTag = LevelCodeString(level);
        if (levelTag == string.Empty)
        {
            return null;
        }
        for(int i=0;i< levelStory.Length;i++)
        {
            if (levelStory[i].levelTag == levelTag)
            {
                for (int lStory = 0; lStory < levelStory[i].flags.Length; lStory++)
                {
                    if (levelStory[i].flags[lStory].tag == tag)
                    {
                        return levelStory[i].flags[lStory];
                    }
                }
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps each LevelCode to the tag used in levelStory. Any other value gives string.Empty, which
    /// findFlagByTag treats as not found.
    /// </summary>
    public string LevelCodeString(LevelCode level)
    {
        switch (level)
        {
            case LevelCode.LevelOne:
                return "levelOne";
            case LevelCode.LevelTwo:
                return "levelTwo";
            case LevelCode.LevelThree:
                return "levelThree";
            case LevelCode.LevelFour:
                return "levelFour";
            case LevelCode.LevelFive:
                return "levelFive";
            case LevelCode.LevelSix:
                return "levelSix";
            case LevelCode.LevelSeven:
                return "levelSeven";
            case LevelCode.LevelEight:
                return "levelEight";
            case LevelCode.LevelNine:
                return "levelNine";
            case LevelCode.LevelTen:
                return "levelTen";
            case LevelCode.LevelEleven:
                return "levelEleven";
            case LevelCode.LevelTwelve:
                return "levelTwelve";
            case LevelCode.LevelThirteen:
                return "levelThirteen";
            case LevelCode.LevelFourteen:
                return "levelFourteen";
            case LevelCode.LevelFifteen:
                return "levelFifteen";
            case LevelCode.LevelSixteen:
                return "levelSixteen";
            case LevelCode.LevelSeventeen:
                return "levelSeventeen";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Sets the first flag with this tag in the current level. An unknown level or tag is ignored
    /// without error.
    /// </summary>
    public void setFlagByTag(string tag, bool state)
    {
        checkLevel();
        if (curLevel != -1)
        {
            foreach (StoryFlag sf in levelStory[curLevel].flags)
            {
                if (sf.tag == tag)
                {
                    sf.set = state;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears every flag of the current level. It does not call checkLevel, so it acts on whichever
    /// level was last resolved.
    /// </summary>
    public void WipeCurrentStoryFlags()
    {
        if (curLevel != -1)
        {
            for (int i=0;i< levelStory[curLevel].flags.Length;i++)
            {
                levelStory[curLevel].flags[i].set = false;
            }
        }
    }

    /// <summary>
    /// The follow script marked as main also becomes mainCamera, the object the camera methods
    /// move. NewLevel empties these lists.
    /// </summary>
    public void RegisterFollow(CameraFollow cf)
    {
        if (cf.isMainCamera)
        {
            mainCamera = cf.gameObject;
        }
        followScripts.Add(cf);
    }
    public void RegisterFollow(FollowPlayer pf)
    {
        followPlayerScripts.Add(pf);
    }


    /// <summary>
    /// Serializable snapshot of one level's flags, written to and read from the story save file as
    /// an array.
    /// </summary>
    [Serializable]
    public class LevelState
    {
        public string leveltag;
        public FlagState[] flags;
    }

    [Serializable]
    public class FlagState
    {
        public string tag;
        public bool state;
    }

    /// <summary>
    /// Scratch field reused by LoadLevelState for the saved flag being applied.
    /// </summary>
    private FlagState fl;
    

    /// <summary>
    /// Turns off every registered follow script so story code can move the camera without the
    /// scripts pulling it back.
    /// </summary>
    public void disableFollow()
    {
        foreach (CameraFollow cf in followScripts)
        {
            cf.enabled = false;
        }
        foreach (FollowPlayer fp in followPlayerScripts)
        {
            fp.enabled = false;
        }
    }

    /// <summary>
    /// With lerpCamera, non-main follow scripts turn on at once, while the main camera's tween is
    /// stopped and its follow script is enabled 0.1 s later through EnableMainFollow. CancelInvoke
    /// keeps repeated calls down to one pending enable, and cameraMoved is cleared in that branch.
    /// Without lerpCamera, the tween stops and every script turns on at once.
    /// </summary>
    public void enableFollow(bool lerpCamera)
    {
        if (lerpCamera)
        {
            foreach (CameraFollow cf in followScripts)
            {
                if (!cf.isMainCamera)
                {
                    cf.enabled = true;
                }
                else
                {
                    iTween.Stop(mainCamera);
                    cameraMoved = false;
                    CancelInvoke("EnableMainFollow");
                    Invoke("EnableMainFollow", 0.1f);
                    
                }
                
            }
            foreach (FollowPlayer fp in followPlayerScripts)
            {
                fp.enabled = true;
            }
        }
        else
        {
            iTween.Stop(mainCamera);
            foreach (CameraFollow cf in followScripts)
            {
                cf.enabled = true;
            }
            foreach (FollowPlayer fp in followPlayerScripts)
            {
                fp.enabled = true;
            }
        }
    }

    private void EnableMainFollow()
    {
        foreach (CameraFollow cf in followScripts)
        {
            if (cf.isMainCamera)
            {
                cf.enabled = true;
            }
        }
    }

    /// <summary>
    /// Stores origpos only on the first move after cameraMoved was cleared, then stops any running
    /// tween. It either tweens the position, and the rotation if asked, over lerpTime seconds, or
    /// snaps the position at once.
    /// </summary>
    public void LerpMainCamera(Vector3 position, bool lerpCamera, float lerpTime, bool rotateCamera, Vector3 rotateTo)
    {
        if (!cameraMoved)
        {
            origpos = mainCamera.transform.position;
            cameraMoved = true;
        }
        iTween.Stop(mainCamera);
        if (lerpCamera)
        {
            iTween.MoveTo(mainCamera, position, lerpTime);
            if (rotateCamera)
            {
                iTween.RotateTo(mainCamera, rotateTo, lerpTime);
            }
        }
        else
        {
            mainCamera.transform.position = position;
        }
    }

    /// <summary>
    /// Drops follow scripts registered in the previous scene and lets checkLevel load the next
    /// level's XML.
    /// </summary>
    public void NewLevel()
    {
        followScripts.Clear();
        followPlayerScripts.Clear();
        newlevel = true;
    }
    internal void Save()
    {
        Debug.Log("Story Save");
        LevelState[] ls = CurrentLevelState();
        //then save
        WriteSaveToDisk(ls);
    }

    /// <summary>
    /// Serializes the whole LevelState array as XML to StoryState.dat under the ship's save path.
    /// FileMode.Create replaces any earlier file.
    /// </summary>
    private void WriteSaveToDisk(LevelState[] ls)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelState[]));
        FileStream file = File.Open(ShipController.control.savepath + "/StoryState.dat", FileMode.Create);
        serializer.Serialize(file, ls);
        file.Flush();
        file.Close();
    }

    

    /// <summary>
    /// Builds one LevelState per levelStory entry, copying each flag's tag and set value, so the
    /// result matches levelStory in order and length.
    /// </summary>
    public LevelState[] CurrentLevelState()
    {
        LevelState[] levelstate = new LevelState[levelStory.Length];
        LevelState tempLevelState;
        LevelStory lvlStory;
        for (int i = 0; i < levelStory.Length; i++)
        {
            levelstate[i] = new LevelState();
            tempLevelState = levelstate[i];
            lvlStory = levelStory[i];
            tempLevelState.leveltag = lvlStory.levelTag;
            tempLevelState.flags = new FlagState[lvlStory.flags.Length];
            for (int j = 0; j < lvlStory.flags.Length; j++)
            {
                tempLevelState.flags[j] = new FlagState();
                tempLevelState.flags[j].tag = lvlStory.flags[j].tag;
                tempLevelState.flags[j].state = lvlStory.flags[j].set;
            }
        }
        return levelstate;
    }

    /// <summary>
    /// Applies the saved flags only if the file exists and parses; otherwise current flags are left
    /// as they are.
    /// </summary>
    internal void Load()
    {
        LevelState[] ls = ReadSavedLevelState();
        if (ls != null)
        {
            LoadLevelState(ls);
        }
    }

    /// <summary>
    /// Returns null when the file is missing or deserializing throws. The reader has DTD processing
    /// prohibited and no resolver, and the file is closed both after success and after a caught
    /// exception.
    /// </summary>
    private LevelState[] ReadSavedLevelState()
    {
        if (File.Exists(ShipController.control.savepath + "/StoryState.dat"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LevelState[]));
            FileStream file = File.Open(ShipController.control.savepath + "/StoryState.dat", FileMode.Open);
            LevelState[] levelstate = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                XmlReader reader = XmlReader.Create(file, settings);
                levelstate = (LevelState[])serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                levelstate = null;
            }
            file.Close();
            return levelstate;
        }
        return null;
    }

    /// <summary>
    /// Excpects the tags for the level and flags in question.
    /// </summary>
    
    public void SaveSingleFlag(string leveltag, string flagtag, bool state)
    {
        // Reads the save, changes the first matching flag in a level with that tag, and writes the
        // whole array back. Nothing is written when there is no save file or no match, so this
        // never adds new levels or flags.
        LevelState[] ls = ReadSavedLevelState();
        bool flagSaved=false;
        if (ls != null)
        {
            for (int i = 0; i < ls.Length; i++)
            {
                if (ls[i].leveltag == leveltag)
                {
                    for (int j = 0; j < ls[i].flags.Length; j++)
                    {
                        if (ls[i].flags[j].tag == flagtag)
                        {
                            ls[i].flags[j].state = state;
                            flagSaved = true;
                            break;
                        }
                    }
                }
                if (flagSaved)
                {
                    break;
                }
            }
            if (flagSaved)
            {
                WriteSaveToDisk(ls);
            }
        }
        
    }

    /// <summary>
    /// Resets every flag in every level to false, then, for each saved level, sets the flags whose
    /// tags match. Flags absent from the save therefore end up false, and saved tags with no
    /// matching flag are skipped. Example: a level with flags a and b and a save holding only
    /// a=true leaves a true and b false.
    /// </summary>
    public void LoadLevelState(LevelState[] levelstate)
    {
        

        //first - set all flags to false
        for (int i = 0; i < levelStory.Length; i++)
        {
            for (int j = 0; j < levelStory[i].flags.Length; j++)
            {
                levelStory[i].flags[j].set = false;
            }
        }

        //second, set flags based on save
        for (int i = 0; i < levelstate.Length; i++)
        {
            for (int lvlItt = 0; lvlItt < levelStory.Length; lvlItt++)
            {
                if (levelstate[i].leveltag == levelStory[lvlItt].levelTag)
                {
                    for (int j = 0; j < levelstate[i].flags.Length; j++)
                    {
                        fl = levelstate[i].flags[j];
                        for (int flgItt = 0; flgItt < levelStory[lvlItt].flags.Length; flgItt++)
                        {
                            if (fl.tag == levelStory[lvlItt].flags[flgItt].tag)
                            {
                                levelStory[lvlItt].flags[flgItt].set = fl.state;
                                break;
                            }
                        }
                        
                        
                    }
                    break;
                }
            }
        }
    }

    
    /// <summary>
    /// Entry in storyQueue: the book's tag and whether it plays as a feed.
    /// </summary>
    struct StoryQueueItem
    {
        public string storyTag;
        public float timer;
        public bool feedItem;
    }
}
