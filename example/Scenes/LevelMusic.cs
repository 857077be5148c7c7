// Level one's music and the ship's sounds, as the level's scene holds them. The story's flags drive the music through
// the flag-driven music scripts: a sting once the intro is told, then the ambient music (PlayCustomAudioOnFlag); the
// combat music held through the scouts' fight, from their arrival to their defeat (CombatMusicWhileFlagIsSet); the
// victory theme once the level is complete (MusicWhileFlagIsSet). The ship's engine, turn, dash and tractor sound
// sources hold their clips (blank placeholders: the art is not here).
using UnityEngine;

public static partial class LevelScene
{
    /// <summary>The flag-driven music scripts (a mode's level, which has no story, has none).</summary>
    public static GameObject Music;

    static void BuildSound()
    {
        Music = new GameObject("Music");
        Add<PlayCustomAudioOnFlag>("IntroSting", Music.transform, p =>
        {
            p.flag = "introTold";
            p.triggerState = true;
            p.disableIfStateAtStart = true;
            p.manageMusic = true;
            p.manageMusicAfter = true;
            p.customClipTo = GameData.Clip("introSting");
        });
        Add<CombatMusicWhileFlagIsSet>("ScoutFight", Music.transform, c =>
        {
            c.EnableFlagString = "enemiesArrived";
            c.DisableFlagString = "enemiesDefeated";
        });
        Add<MusicWhileFlagIsSet>("VictoryTheme", Music.transform, m =>
        {
            m.EnableFlagString = "levelComplete";
            m.musicType = "special";
            m.customClipTo = GameData.Clip("victoryTheme");
            // the flag marks the level finished: it stays set
            m.unsetFlagAferChange = false;
        });

        MoveTowards move = Ship.GetComponent<MoveTowards>();
        Clip(move.engineTrail.engineNoise, "engine");
        Clip(move.engineNoise, "engine");
        Clip(move.turnNoise, "turn");
        Clip(move.boostNoise, "dash");
    }

    /// <summary>A sound source of an object (played by its script, not as it wakes) holding a blank clip of that name.</summary>
    public static AudioSource Sound(Transform parent, string name, string clip)
    {
        AudioSource source = Kit.Child(parent, name).AddComponent<AudioSource>();
        Clip(source, clip);
        return source;
    }

    static void Clip(AudioSource source, string clip)
    {
        source.clip = GameData.Clip(clip);
        source.playOnAwake = false;
    }
}
