// The game data of the levels' progression: level two's story (the boss level: its flags, its chapters in
// Resources "Story/levelTwo") and each story level's objectives (StoryObjectiveController's lines: each shown
// once its flag is set, gone once the next one is).
public static partial class GameData
{
    /// <summary>The story flags of level two: the intro sets introTold, which wakes Yama; Yama's death sets
    /// yamaDefeated, which brings Anubis (anubisArrives sets anubisArrived, which wakes him); his death sets
    /// anubisDefeated, which tells levelComplete.</summary>
    public static readonly string[] LevelTwoFlags = { "introTold", "yamaDefeated", "anubisArrived", "anubisDefeated", "levelComplete" };
    /// <summary>The chapters of level two's story (Resources "Story/levelTwo").</summary>
    public static readonly string[] LevelTwoChapters = { "intro", "anubisArrives", "levelComplete" };

    /// <summary>Level two's row of StoryController.levelStory: its flags, its chapters read from its XML.</summary>
    static LevelStory LevelTwoStory()
    {
        StoryFlag[] flags = new StoryFlag[LevelTwoFlags.Length];
        for (int i = 0; i < flags.Length; i++) flags[i] = new StoryFlag { tag = LevelTwoFlags[i], set = false };
        return new LevelStory { levelTag = LevelTwoTag, chapters = new StoryChapter[0], flags = flags };
    }

    /// <summary>The level's objectives: the line shown while the first flag is set and the second not yet.</summary>
    public static StoryObjectiveData[] Objectives(string levelTag)
    {
        if (levelTag == LevelTwoTag)
            return new[]
            {
                Objective("introTold", "yamaDefeated", "Destroy Yama"),
                Objective("anubisArrived", "anubisDefeated", "Destroy Anubis"),
            };
        return new[]
        {
            Objective("introTold", "firstAsteroidMined", "Mine an asteroid"),
            Objective("enemiesArrived", "enemiesDefeated", "Destroy the pirate scouts and an assassin"),
        };
    }

    static StoryObjectiveData Objective(string shownWhen, string goneWhen, string text)
    {
        return new StoryObjectiveData { tagToWatch = shownWhen, removeTagWhen = goneWhen, Text = text };
    }

    /// <summary>Level two's story as the project keeps it: Resources/Story/levelTwo.xml.</summary>
    public const string LevelTwoStoryXml =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<LevelTextData>
  <tag>levelTwo</tag>
  <chapters>
    <StoryChapterData>
      <tag>intro</tag>
      <allowCombat>false</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelInterested</leftSpeaker>
          <rightSpeaker>theAI</rightSpeaker>
          <rightIsSpeaking>true</rightIsSpeaking>
          <rightEffect>Warning</rightEffect>
          <textBoxText>Vesta Drift. Something big is waking up out there.</textBoxText>
        </StoryFrameData>
        <StoryFrameData>
          <leftSpeaker>AxelSerious</leftSpeaker>
          <rightSpeaker>Boss</rightSpeaker>
          <rightIsSpeaking>true</rightIsSpeaking>
          <textBoxText>I am Yama. This drift is where ships come to die.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>introTold</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
    <StoryChapterData>
      <tag>anubisArrives</tag>
      <allowCombat>true</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelSurprised</leftSpeaker>
          <rightSpeaker>Boss</rightSpeaker>
          <rightIsSpeaking>true</rightIsSpeaking>
          <rightEffect>Shake</rightEffect>
          <textBoxText>Yama has fallen? Then Anubis will guard the dead.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>anubisArrived</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
    <StoryChapterData>
      <tag>levelComplete</tag>
      <allowCombat>true</allowCombat>
      <frames>
        <StoryFrameData>
          <leftSpeaker>AxelHardcore</leftSpeaker>
          <leftIsSpeaking>true</leftIsSpeaking>
          <rightSpeaker>theAI</rightSpeaker>
          <textBoxText>Both of them down. Back to the mothership.</textBoxText>
          <setFlagOnFrame>
            <StoryFlagSetter><tag>levelComplete</tag><setFlagTo>true</setFlagTo></StoryFlagSetter>
          </setFlagOnFrame>
        </StoryFrameData>
      </frames>
    </StoryChapterData>
  </chapters>
</LevelTextData>
";
}
