using UnityEngine;
using System.Collections;

// The game's music and GUI sounds, kept across scenes: ambient, combat and boss music on their own
// sources (combat fades in and out), custom clips from the story, a lock that keeps the current music
// from being switched, and the GUI sounds played by tag.
public class AudioController : MonoBehaviour
{
	public static AudioController music;

	[System.Serializable]
	public class GuiSound
	{
		public string tag;
		public AudioClip clip;
	}

	public AudioSource ambientSource;
	public AudioSource actionSource;
	public AudioSource bossSource;
	public AudioSource guiSource;
	public AudioClip[] ambientClips;
	public AudioClip[] combatClips;
	public AudioClip[] bossClips;
	public GuiSound[] guiSounds;
	public float combatVolume = 1f;
	public float fadeTime = 1f;

	private string currentType = string.Empty;
	private AudioSource currentSource;
	private bool locked;
	private bool bossMode;

	void Awake()
	{
		if (music != null && music != this)
		{
			Destroy(gameObject);
			return;
		}
		music = this;
		DontDestroyOnLoad(gameObject);
	}

	// Plays the music of that type ("combat" on the action source, anything else on the ambient one),
	// or the given clip (a clip from the story plays once: its script decides what follows); the music
	// playing before stops, or pauses when pause is set. Asked again for the music already on (scripts
	// ask each frame), it leaves it as it is, playing or played out. While the music is locked nothing
	// switches it (the threat spawner's combat/ambient switching included); with the music switched off
	// in the options nothing plays.
	public void SetMusic(string type, bool pause = false, AudioClip clip = null)
	{
		if (locked)
		{
			return;
		}
		AudioSource source = type == "combat" ? actionSource : ambientSource;
		bool musicOn = ShipController.control.musicEnabled;
		if (musicOn && type == currentType && source == currentSource && (clip == null || clip == source.clip))
		{
			return;
		}
		if (currentSource != null)
		{
			if (pause)
			{
				currentSource.Pause();
			}
			else
			{
				currentSource.Stop();
			}
		}
		bool fromStory = clip != null;
		if (clip == null)
		{
			AudioClip[] clips = type == "combat" ? combatClips : ambientClips;
			clip = clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : source.clip;
		}
		currentType = type;
		currentSource = source;
		if (!musicOn)
		{
			return;
		}
		source.clip = clip;
		source.loop = !fromStory;
		source.volume = type == "combat" ? combatVolume : source.volume;
		source.Play();
	}

	public void PlayGuiItem(string tag)
	{
		foreach (GuiSound sound in guiSounds)
		{
			if (sound.tag == tag)
			{
				guiSource.PlayOneShot(sound.clip);
				return;
			}
		}
	}

	public void FadeInCombat()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(actionSource, 0f, combatVolume));
	}

	public void FadeOutCombat()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(actionSource, actionSource.volume, 0f));
	}

	private IEnumerator Fade(AudioSource source, float from, float to)
	{
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			source.volume = Mathf.Lerp(from, to, t / fadeTime);
			yield return null;
		}
		source.volume = to;
	}

	// Boss mode: the boss music takes over and the level's combat/ambient switching is locked out.
	public void StartBossMode()
	{
		bossMode = true;
		LockMusicSelection();
	}

	public void StartBossModeAudio()
	{
		bossMode = true;
		if (currentSource != null)
		{
			currentSource.Stop();
		}
		if (bossClips.Length > 0)
		{
			bossSource.clip = bossClips[Random.Range(0, bossClips.Length)];
		}
		if (ShipController.control.musicEnabled)
		{
			bossSource.Play();
		}
		currentSource = bossSource;
		currentType = "boss";
	}

	public void StopBossModeAudio()
	{
		bossMode = false;
		bossSource.Stop();
		UnlockMusic();
		SetMusic("ambient");
	}

	public bool isBossModePlaying()
	{
		return bossMode;
	}

	public bool isCombatPlaying()
	{
		return currentType == "combat";
	}

	public bool isPlayingType(string type)
	{
		return currentType == type && CheckMusicPlaying();
	}

	public bool CheckMusicPlaying()
	{
		return currentSource != null && currentSource.isPlaying;
	}

	public void LockMusicSelection()
	{
		locked = true;
	}

	public void UnlockMusic()
	{
		locked = false;
	}

	public bool IsMusicLocked()
	{
		return locked;
	}
}
