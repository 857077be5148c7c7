/*
 * Plain data containers for scripted dialogue: a level's text holds chapters, each chapter holds
 * frames, and each frame names the two speakers, who is talking, the box text, camera-return
 * options and flags to set when shown.
 */
namespace Renvedex
{
    public class StoryFrameData
    {
        public StorySpeaker leftSpeaker;
        public StoryEffect leftEffect;
        public bool leftIsSpeaking;
        public StoryEffect rightEffect;
        public bool rightIsSpeaking;
        /// <summary>
        /// Starts as an empty array, so a frame sets no flags unless some are added.
        /// </summary>
        public StoryFlagSetter[] setFlagOnFrame = new StoryFlagSetter[0];
        public bool returnCameraToPlayer;
        public bool lerpCameraReturn;
        public bool leftFrame = true;
        public bool rightFrame = true;
        public StorySpeaker rightSpeaker = StorySpeaker.theAI;
        public string textBoxText = "new";
    }

    public class StoryFlagSetter
    {
        public bool setFlagTo;
        public string tag = "new";
    }

    public class StoryChapterData
    {
        public StoryFrameData[] frames = new StoryFrameData[0];
        public bool allowCombat;
        public string tag = "new";
    }

    public class LevelTextData
    {
        public string tag;
        public StoryChapterData[] chapters = new StoryChapterData[0];
    }
}
