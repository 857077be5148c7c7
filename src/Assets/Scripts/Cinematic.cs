/*
 * Plays a cutscene once the story flag named by startFlag is set. On the first such frame it stops
 * the previous cinematic, applies the optional fade, toggles the object lists, and starts the
 * audio track and camera path. On later frames it advances a timer and fires the current
 * keyframe's animation, story and audio once each when their start times are reached. It
 * deactivates its own GameObject once the camera path stops playing. Keyframe holds per-step
 * settings: Run applies its immediate effects, and the three start methods set played markers that
 * stop repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Cinematic : MonoBehaviour {


    /// <summary>
    /// One step of the cutscene; the played markers are hidden from the Inspector because they are
    /// runtime state, not settings.
    /// </summary>
    [Serializable]
    public class Keyframe
    {
        public bool hidePlayer = false;
        public bool hideHud = false;
        public GuiController guiLink;
        public bool fadeToBlack = false;
        public bool fadeFromBlack = false;
        [HideInInspector]
        public bool animationPlayed = false;
        public Animator animator;
        public string animateTrigger;
        public float animateStartTime = 0f;
        [HideInInspector]
        public bool storyPlayed = false;
        public string storyTag;
        public bool useFeedSystem = false;
        public float storyStartTime = 0f;

        [Header("Audio Settings")] 
        [HideInInspector]
        public bool audioPlayed = false;
        public AudioSource audioSource;
        public float audioStartTime = 0f;
        public bool stopAudioTrack = false;

        public string setFlag;
        private StoryFlag flagToSet;

        [Header("Screen Shake Settings")]
        public bool shakeScreen = false;
        public shakeScreenPresets shakeScreenPreset;
        public enum shakeScreenPresets { None, TinyShake, SmallShake, BigShake }


        public void Run()
        {

            // Ship visibility is set on every Run, so a keyframe with hidePlayer false actively
            // shows the ship again.
            if (hidePlayer)
            {
                HideShip.instance.Hide();
            }
            else
            {
                HideShip.instance.Show();
            }

            // HUD toggling and both fades need guiLink; without it, all four settings are ignored.
            if (guiLink != null)
            {
                if (hideHud)
                {
                    guiLink.GUI3GO.SetActive(false);
                }
                else
                {
                    guiLink.GUI3GO.SetActive(true);
                }

                // If both fade options are set, FadeToBlack is called before FadeFromBlack.
                if (fadeToBlack)
                {
                    guiLink.FadeToBlack();
                }

                if (fadeFromBlack)
                {
                    guiLink.FadeFromBlack();
                }
            }


            if (setFlag != string.Empty)
            {
                // Looks up the shared story flag by tag and marks it set, which can start any
                // cinematic waiting on that tag.
                flagToSet = StoryController.controller.findFlagByTag(setFlag);
                flagToSet.set = true;
            }

            if (shakeScreen && shakeScreenPreset != shakeScreenPresets.None)
            {

                // Each preset maps to an EZCameraShake preset, from ExplosionTiny up to Explosion,
                // on the shaker registered as "Cinematic camera".
                switch (shakeScreenPreset)
                {
                    case shakeScreenPresets.TinyShake:
                        EZCameraShake.CameraShaker.GetInstance("Cinematic camera").Shake(EZCameraShake.CameraShakePresets.ExplosionTiny);
                        break;
                    case shakeScreenPresets.SmallShake:
                        EZCameraShake.CameraShaker.GetInstance("Cinematic camera").Shake(EZCameraShake.CameraShakePresets.ExplosionLight);
                        break;
                    case shakeScreenPresets.BigShake:
                        EZCameraShake.CameraShaker.GetInstance("Cinematic camera").Shake(EZCameraShake.CameraShakePresets.Explosion);
                        break;
                }


            }
        }

        
        public void SendAnimationTrigger()
        {

            // animationPlayed is set only when the trigger is actually sent, so a missing animator
            // leaves it false and Update retries every frame.
            if (animator != null && animateTrigger != null)
            {
                animator.SetTrigger(animateTrigger);
                animationPlayed = true;
            }
        }
        public void StartStory()
        {
            // A null or empty storyTag leaves storyPlayed false, so nothing is queued.
            if(storyTag != null && storyTag != string.Empty)
            {
                StoryController.controller.QueueStory(storyTag, useFeedSystem);
                storyPlayed = true;
            }
        }
        public void StartAudio()
        {
            // Same retry rule as the other start methods: audioPlayed is set only when an
            // AudioSource exists.
            if(audioSource != null)
            {
                audioSource.Play();
                audioPlayed = true;
            }
        }
    }

    /// <summary>
    /// Its camera path and audio track are stopped when this cinematic starts.
    /// </summary>
    public Cinematic prevCinematic;
	void Start () {


	    // The flag is resolved only once, here; if startFlag is null, flag stays null and Update
	    // never starts the cinematic.
	    if (startFlag != null)
	    {
	        flag = StoryController.controller.findFlagByTag(startFlag);
	    }
	}

    public string startFlag;
    private StoryFlag flag;

    // The camera to animate
    public CameraPathAnimator cameraPathAnimator;

    public GuiController guiLink;

    public List<Keyframe> keyframes = new List<Keyframe>();

    public GameObject[] enableObjects;
    public GameObject[] disableObjects;

    public AudioSource audioTrack;
    public bool stopPreviousAudio = false;
    private int currentFrame = 0;
    private Keyframe frame;
    private float timer = 0f;
    /// <summary>
    /// Called by the following cinematic through its prevCinematic link.
    /// </summary>
    public void StopCinematic()
    {
        if (cameraPathAnimator != null)
        {
            cameraPathAnimator.Stop();
        }
        if (audioTrack != null)
        {
            audioTrack.Stop();
        }
        
    }

    /// <summary>
    /// Guards the one-time setup so it runs only on the first frame the flag is seen set.
    /// </summary>
    private bool started = false;
    private void Update()
    {
        if (flag != null && flag.set == true)
        {

            if(!started)
            {
                started = true;

            
                if (prevCinematic != null)
                {
                    prevCinematic.StopCinematic();
                }

                // Defaults to true, so guiLink must be assigned unless this is turned off.
                if(fadeFromBlack)
                {
                    guiLink.FadeFromBlack();
                }

                // Every entry in both arrays must be assigned, or SetActive throws.
                for(int i = 0; i < enableObjects.Length; i++)
                {
                    enableObjects[i].SetActive(true);
                }

                for(int i = 0; i < disableObjects.Length; i++)
                {
                    disableObjects[i].SetActive(false);
                }

                if(audioTrack != null)
                {
                    audioTrack.Play();
                }

                if(cameraPathAnimator != null)
                {       
                    cameraPathAnimator.Play();
                }
            }
            else
            {
                // Keyframe timing and the end check run only with a camera path, so without one
                // the object never deactivates itself.
                if(cameraPathAnimator != null)
                {

                // Seconds since the last keyframe change, since AdvanceKeyframe resets it to zero.
                timer += Time.deltaTime;
                if (frame != null)
                {
                    // Example: with animateStartTime 1.5, the trigger fires on the first frame
                    // where the timer reaches 1.5 seconds.
                    if (!frame.animationPlayed && frame.animateStartTime <= timer)
                    {
                        frame.SendAnimationTrigger();
                    }
                    if (!frame.storyPlayed && frame.storyStartTime <= timer)
                    {
                        frame.StartStory();
                    }
                    if (!frame.audioPlayed && frame.audioStartTime <= timer)
                    {
                        frame.StartAudio();
                    }
                    // While the current keyframe has stopAudioTrack set, the main track is
                    // stopped.
                    if(audioTrack != null && frame.stopAudioTrack && audioTrack.isPlaying)
                    {
                        audioTrack.Stop();
                    }
                }
            
                if(!cameraPathAnimator.isPlaying)
                {
                    // Deactivating the GameObject also stops Update, ending the cinematic.
                    gameObject.SetActive(false);
                }
                }
            }

        }
    }

    public bool fadeFromBlack = true;
    public bool fadeToBlack = true;

    private void AdvanceKeyframe()
    {
        // Past the last keyframe, nothing happens and the current frame stays in use.
        if (keyframes.Count > currentFrame)
        {
            // Index 1 is held back until 0.1 seconds have passed since the previous change; at a
            // timer of 0.05 nothing advances.
            if ((currentFrame == 1) && (timer < 0.1f))
            {
                // Do nothing
            }
            else
            {
                frame = keyframes[currentFrame];
                timer = 0f;
                frame.Run();
                // The index moves on only after Run, so each keyframe is applied once.
                currentFrame++;
            }
        }
    }
}
