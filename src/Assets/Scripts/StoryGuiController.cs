/*
 * Draws story frames. loadFrame sets the two portrait panels, the avatars and the text, and Update
 * types that text one character at a time, turning marker characters into pauses. A click before
 * the text is finished shows it all at once; a click after asks StoryController to advance, and
 * frameDelay then blocks clicks for a moment. StartPerformance and EndPerformance show and hide
 * the overlay, whose enabled state is what HasActiveStory reports, and all delay values come from
 * arrays indexed by the player's text speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryGuiController : MonoBehaviour {

    public GameObject leftFrame;
    public Image leftFrameSpeaking;
    public GameObject leftFrameStatic;


    public GameObject rightFrame;
    public Image rightFrameSpeaking;
    public Image leftAvatar;
    public Image rightAvatar;


    public GameObject rightFrameStatic;

    public GameObject textFrame;
    public GameObject textString;
    public GameObject tapToContinue;
    
    public Color active;
    public Color inactive;

    public bool isactive;

    public Image overlay;

    /// <summary>
    /// Set by the first instance's Start; later instances leave it unchanged.
    /// </summary>
    public static StoryGuiController storyGui;
    private TMPro.TextMeshProUGUI text;
    private float frameDelay;

    private int curchar;
    private float charDelay;
    public float characterDelay=0.1f;
    private string frametext=string.Empty;
    public float smallDelay = 0.3f;
    public float largeDelay = 1f;

    /// <summary>
    /// Indexed by ShipController.control.textSpeed in Start, so that value must fit every array (0
    /// to 3). Speed 3 also makes Update reveal text without a click.
    /// </summary>
    public float[] characterArrDelay = new float[] { 0.028f, 0.014f, 0.007f, 0f };
    public float[] smallArrDelay = new float[] { 0.1f, 0.05f, 0.025f, 0.0125f, 0f};
    public float[] largeArrDelay = new float[] { 0.4f, 0.2f, 0.1f, 0f};
    public float[] frameArrDelay = new float[] { 0.4f, 0.2f, 0.1f, 0f };

    /// <summary>
    /// Marker characters in frame text. Each one pauses typing for smallDelay or largeDelay and is
    /// never shown.
    /// </summary>
    public string smallDelayChar = "`";
    public string largeDelaychar = "~";

    public float betweenFrameDelay=0.4f;

    private StorySpeaker leftStorySpeaker = StorySpeaker.theAI;

    

    public CharacterSprite[] characterSprites;
    [System.Serializable]
    public class CharacterSprite
    {
        public StorySpeaker speaker;
        public Sprite sprite;
    }
    private StorySpeaker rightStorySpeaker;

    void Start()
    {
        if (storyGui == null)
        {
            storyGui = this;
        }
        characterDelay = characterArrDelay[ShipController.control.textSpeed];
        smallDelay = smallArrDelay[ShipController.control.textSpeed];
        largeDelay = largeArrDelay[ShipController.control.textSpeed];
        betweenFrameDelay = frameArrDelay[ShipController.control.textSpeed];
        text = textString.GetComponent<TMPro.TextMeshProUGUI>();
    }

    void Update()
    {
        // While paused, typing and click handling both stop.
        if (PauseMenu.pause.paused)
        {
            return;
        }
        if (frameDelay>0)
        {
            frameDelay -= Time.deltaTime;
        }



        if (HasActiveStory())
        {
            if (charDelay > 0)
            {
                charDelay -= Time.deltaTime;
            }

            // At most one step per frame: a marker sets a pause without printing, and any other
            // character is appended. Example: with characterDelay 0.028 at 60 fps, one 0.0167 s
            // frame leaves charDelay positive, so a character prints about every second frame.
            if (charDelay <= 0 && curchar < frametext.Length)
            {
                if (frametext.Substring(curchar, 1) == smallDelayChar)
                {
                    charDelay = smallDelay;
                }
                else if (frametext.Substring(curchar, 1) == largeDelaychar)
                {
                    charDelay = largeDelay;
                }
                else
                {
                    charDelay = characterDelay;
                    text.text = text.text + frametext.Substring(curchar, 1);
                }
                curchar++;
            }
        }

        if (HasActiveStory() && frameDelay<=0)
        {
            if (Input.GetMouseButtonDown(0) || ShipController.control.textSpeed==3)
            {
                // Text is still typing: the markers are stripped and the full text shown. With
                // textSpeed 3 this happens without a click, but advancing still needs one.
                if (curchar!=frametext.Length)
                {
                    string tempString = frametext;
                    tempString = tempString.Replace(smallDelayChar, string.Empty);
                    tempString = tempString.Replace(largeDelaychar, string.Empty);
                    text.text = tempString;
                    curchar = frametext.Length;
                }
                else if(Input.GetMouseButtonDown(0))
                { 
                    StoryController.controller.ScreenClicked();
                    // Blocks clicks for betweenFrameDelay so one click cannot also skip the next
                    // frame.
                    frameDelay = betweenFrameDelay;
                }
            }
        }
    }

    

    /// <summary>
    /// Marks the frame told, shows or hides each side's panel, speaking tint and static effect, and
    /// changes an avatar sprite only when that side's speaker differs from the last one. It then
    /// resets the typing state so Update types the new text from its first character, and may
    /// restore camera follow.
    /// </summary>
    public void loadFrame(StoryFrame frame)
    {
        frame.told = true;

        if (frame.leftFrame)
        {
            leftFrame.SetActive(true);
        }
        else
        {
            leftFrame.SetActive(false);
        }

        if (frame.leftIsSpeaking)
        {
            leftFrameSpeaking.color = active;
        }
        else
        {
            leftFrameSpeaking.color = inactive;
        }

        if (frame.leftEffect == StoryEffect.Static)
        {
            leftFrameStatic.SetActive(true);
        }
        else
        {
            leftFrameStatic.SetActive(false);
        }

        if (frame.rightFrame)
        {
            rightFrame.SetActive(true);
        }
        else
        {
            rightFrame.SetActive(false);
        }

        if (frame.rightIsSpeaking)
        {
            rightFrameSpeaking.color = active;
        }
        else
        {
            rightFrameSpeaking.color = inactive;
        }

        if (frame.rightEffect == StoryEffect.Static)
        {
            rightFrameStatic.SetActive(true);
        }
        else
        {
            rightFrameStatic.SetActive(false);
        }

        if (frame.leftIsSpeaking || frame.leftFrame)
        {
            if (leftStorySpeaker != frame.leftSpeaker)
            {
                leftAvatar.sprite = getCharacterSprite(frame.leftSpeaker);
                leftStorySpeaker = frame.leftSpeaker;
            }
        }
        if (frame.rightIsSpeaking || frame.rightFrame)
        {
            if (rightStorySpeaker != frame.rightSpeaker)
            {
                rightAvatar.sprite = getCharacterSprite(frame.rightSpeaker);
                rightStorySpeaker = frame.rightSpeaker;
            }
        }

        //for char delay
        textFrame.SetActive(true);
        text.text = string.Empty;
        frametext = frame.textBoxText;
        curchar = 0;
        charDelay = 0;        

        tapToContinue.SetActive(true);

        if (frame.returnCameraToPlayer)
        {
            StoryController.controller.enableFollow(frame.lerpCameraReturn);
        }
    }

    /// <summary>
    /// Falls back to the first entry's sprite when none matches, so characterSprites must not be
    /// empty.
    /// </summary>
    private Sprite getCharacterSprite(StorySpeaker speaker)
    {
        foreach (CharacterSprite c in characterSprites)
        {
            if (c.speaker == speaker)
            {
                return c.sprite;
            }
        }
        return characterSprites[0].sprite;
    }

    /// <summary>
    /// Shows the overlay and blocks clicks for betweenFrameDelay before the first frame can be
    /// advanced.
    /// </summary>
    public void StartPerformance()
    {
        isactive = true;
        overlay.enabled = true;
        frameDelay = betweenFrameDelay;
    }

    public void EndPerformance()
    {
        overlay.enabled = false;
        leftFrame.SetActive(false);
        isactive = false;
        rightFrame.SetActive(false);
        textFrame.SetActive(false);
        tapToContinue.SetActive(false);
    }

    /// <summary>
    /// Update reads this to decide whether to type text and accept clicks.
    /// </summary>
    public bool HasActiveStory()
    {
        return overlay.enabled;
    }
}
