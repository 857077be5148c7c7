/*
 * Shows story dialogue in a text box beside a speaker avatar, typing the text one character at a
 * time. StartPerformance turns it on, and loadFrame swaps the avatar when the speaker changes and
 * resets typing for each frame. Update types characters and turns the two marker characters into
 * pauses. A click completes a half-typed text at once, and a click on a complete text tells
 * StoryController to advance. EndPerformance plays exit animations and turns the display off,
 * while AddFeedItem separately spawns a self-dismissing feed entry.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class StoryGuiController2 : MonoBehaviour
{
    /// <summary>
    /// Set to the first instance that starts; later instances leave it unchanged.
    /// </summary>
    public static StoryGuiController2 storyGui;

    [Header("Avatar setup")]
    public Avatar[] avatars;
    public GameObject leftAvatarHolder;
    public GameObject rightAvatarHolder;

    [Header("Text frame setup")]
    public Animator textFrameAnimator;
    public GameObject textFrame;
    public GameObject leftAvatarTextBox;
    public GameObject rightAvatarTextBox;
    public TextMeshProUGUI leftAvatarText;
    public TextMeshProUGUI rightAvatarText;
    public string leftAvatarTextAnimateInTrigger;
    public string leftAvatarTextAnimateOutTrigger;
    public string rightAvatarTextAnimateInTrigger;
    public string rightAvatarTextAnimateOutTrigger;

    [Header("Feed setup")]
    public GameObject feedHolder;
    public GameObject feedItemPrefab;
    private GameObject feedItem;

    private string frameText = string.Empty;
    private int currentCharacter;
    private float charDelayTimer;
    private float frameDelayTimer;
    private float startDelayTimer;

    [Header("Delays and timing setup")]
    public float[] characterArrDelay = new float[] { 0.008f, 0.004f, 0.002f, 0.0f };
    public float[] smallArrDelay = new float[] { 0.1f, 0.05f, 0.025f, 0.0125f, 0f };
    public float[] largeArrDelay = new float[] { 0.4f, 0.2f, 0.1f, 0f };

    /// <summary>
    /// These are defaults until Start replaces the first three from the arrays; frameDelay and
    /// startDelay are never replaced.
    /// </summary>
    private float characterDelay = 0.028f;
    private float smallDelay = 0.10f;
    private float largeDelay = 0.4f;
    private float frameDelay = 0.2f;
    private float startDelay = 0.7f;

    /// <summary>
    /// Marker characters inside frame text that are never displayed and only add a small or large
    /// pause while typing.
    /// </summary>
    public string smallDelayChar = "`";
    public string largeDelaychar = "~";

    public float feedItemTapDelay = 0.5f;
    public float feedItemBetweenDelay = 1f;
    public float feedItemDismissDelay = 10f;

    private TMPro.TextMeshProUGUI activeTMP;
    private Avatar currentAvatar;
    private Avatar currentFeedAvatar;

    private GameObject currentAvatarGO;

    private bool isActive = false;

    [System.Serializable]
    public class Avatar
    {
        public StorySpeaker speaker;
        public Animator animator;
        public GameObject prefab;
        public GameObject prefabMini;

    }

    void Start()
    {
        if(storyGui == null)
        {
            storyGui = this;
        }

        characterDelay = characterArrDelay[ShipController.control.textSpeed];
        smallDelay = smallArrDelay[ShipController.control.textSpeed];
        largeDelay = largeArrDelay[ShipController.control.textSpeed];
    }

    public void AddFeedItem(StoryFrame frame)
    {
        currentFeedAvatar = getAvatar(frame);
        feedItem = Instantiate(feedItemPrefab, feedHolder.transform);
        feedItem.GetComponent<SpeechFeedItem>().SetAvatar(currentFeedAvatar.prefabMini);
        feedItem.GetComponent<SpeechFeedItem>().SetText(frame.textBoxText);
        feedItem.GetComponent<SpeechFeedItem>().QueueInteractable(feedItemTapDelay);
        feedItem.GetComponent<SpeechFeedItem>().QueueDismiss(feedItemDismissDelay);
    }

    void Update()
    {
        if(PauseMenu.pause.paused)
        {
            return;
        }
        if(isActive == false)
        {
            return;
        }
        if(charDelayTimer > 0f)
        {
            charDelayTimer -= Time.deltaTime;
        }
        if(frameDelayTimer > 0f)
        {
            frameDelayTimer -= Time.deltaTime;
        }
        if(startDelayTimer > 0f)
        {
            startDelayTimer -= Time.deltaTime;
        }
        // At speed 3 the whole text, with pause markers removed, appears in one frame.
        if(ShipController.control.textSpeed == 3 && currentCharacter != frameText.Length)
        {
            string instantText = frameText;
            instantText = instantText.Replace(smallDelayChar, string.Empty);
            instantText = instantText.Replace(largeDelaychar, string.Empty);

            activeTMP.text = instantText;
            currentCharacter = frameText.Length;
        }
        else 
        if(charDelayTimer <= 0f && currentCharacter < frameText.Length)
        {
            // Example: for "Hi`!" the typing shows H and i with the character delay each, waits
            // the small delay on the marker without showing it, then shows the exclamation mark.
            if(frameText.Substring(currentCharacter, 1) == smallDelayChar)
            {
                charDelayTimer = smallDelay;
            }
            else
            if(frameText.Substring(currentCharacter, 1) == largeDelaychar)
            {
                charDelayTimer = largeDelay;
            }
            else
            {
                charDelayTimer = characterDelay;
                activeTMP.text += frameText.Substring(currentCharacter, 1);
            }
            currentCharacter++;
        }
        
        // Clicks are ignored during the frame delay after each loadFrame and the start delay after
        // StartPerformance. The first click on a half-typed frame finishes it, and only a click on
        // a complete frame advances the story.
        if(frameDelayTimer <= 0f && startDelayTimer <= 0f && Input.GetMouseButtonDown(0))
        {
            if(currentCharacter != frameText.Length)
            {
                string instantText = frameText;
                instantText = instantText.Replace(smallDelayChar, string.Empty);
                instantText = instantText.Replace(largeDelaychar, string.Empty);
                
                activeTMP.text = instantText;
                currentCharacter = frameText.Length;
            }
            else
            if(Input.GetMouseButtonDown(0))
            {
                // displayed full frame, now proceed to next or end
                StoryController.controller.ScreenClicked();
            }
        }
    }

    public void loadFrame(StoryFrame frame)
    {
        // A new avatar is spawned only when none is current or the speaking side's speaker differs
        // from the current one; consecutive frames by the same speaker reuse the avatar and text
        // box.
        if(currentAvatar == null || (currentAvatar.speaker != frame.leftSpeaker && frame.leftIsSpeaking) || (currentAvatar.speaker != frame.rightSpeaker && frame.rightIsSpeaking))
        {
            if(currentAvatarGO != null)
            {
                currentAvatarGO.GetComponent<Animator>().SetTrigger("Exit");
            }
            currentAvatar = getAvatar(frame);
            // The left side wins when the frame marks both speakers as speaking; otherwise the
            // right holder and box are used.
            if(frame.leftIsSpeaking)
            {
                currentAvatarGO = Instantiate(currentAvatar.prefab, leftAvatarHolder.transform);
                activeTMP = leftAvatarText;
                leftAvatarTextBox.SetActive(true);
                // Resetting the other side's in-trigger keeps a pending trigger from also playing
                // the other box's animation.
                textFrameAnimator.ResetTrigger(rightAvatarTextAnimateInTrigger);
                textFrameAnimator.SetTrigger(leftAvatarTextAnimateInTrigger);
            }
            else
            {
                currentAvatarGO = Instantiate(currentAvatar.prefab, rightAvatarHolder.transform);
                activeTMP = rightAvatarText;
                rightAvatarTextBox.SetActive(true);
                textFrameAnimator.ResetTrigger(leftAvatarTextAnimateInTrigger);
                textFrameAnimator.SetTrigger(rightAvatarTextAnimateInTrigger);
            }
        }
        // activeTMP keeps the box chosen at the last speaker change, so this clears that box and
        // types into it again.
        activeTMP.text = string.Empty;
        currentCharacter = 0;
        frameDelayTimer = frameDelay;
        frameText = frame.textBoxText;

        if(frame.returnCameraToPlayer)
        {
            StoryController.controller.enableFollow(frame.lerpCameraReturn);
        }

        frame.told = true;
    }

    public Avatar getAvatar(StoryFrame frame)
    {
        // Returns the first avatar that matches the left speaker when left is speaking, or the
        // right speaker when right is speaking, checking both for each entry in array order. With
        // no match the first avatar is the fallback, so avatars must not be empty.
        for(int i = 0; i < avatars.Length; i++)
        {
            if(frame.leftIsSpeaking && avatars[i].speaker == frame.leftSpeaker)
            {
                return avatars[i];
            }
            if(frame.rightIsSpeaking && avatars[i].speaker == frame.rightSpeaker)
            {
                return avatars[i];
            }
        }

        return avatars[0]; // default avatar
    }

    public void StartPerformance()
    {
        isActive = true;
        startDelayTimer = startDelay;
        // Clears the out-triggers set by the last EndPerformance so they don't fire once the box
        // shows again.
        textFrameAnimator.SetBool("ExitPerformance", false);
        textFrameAnimator.ResetTrigger(rightAvatarTextAnimateOutTrigger);
        textFrameAnimator.ResetTrigger(leftAvatarTextAnimateOutTrigger);
        textFrame.GetComponent<CanvasGroup>().alpha = 1;
        textFrame.SetActive(true);
    }

    public void EndPerformance()
    {
        isActive = false;
        // Clearing currentAvatar forces the next loadFrame to spawn a fresh avatar.
        currentAvatar = null;
        textFrameAnimator.SetBool("ExitPerformance", true);
        textFrameAnimator.SetTrigger(rightAvatarTextAnimateOutTrigger);
        textFrameAnimator.SetTrigger(leftAvatarTextAnimateOutTrigger);
        if(currentAvatarGO != null)
        {
            currentAvatarGO.GetComponent<Animator>().SetTrigger("Exit");
        }
    }

    public bool HasActiveStory()
    {
        return isActive;
    }
}
