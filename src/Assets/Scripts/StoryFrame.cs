/*
 * Serializable data for one story page: which portrait panels show and who speaks, their effects,
 * the text with its delay markers, the flags to set when shown, and whether to hand the camera
 * back to the player.
 */
using UnityEngine;

[System.Serializable]
public class StoryFrame {
    public StoryEffect leftEffect;
    public bool leftIsSpeaking;
    public bool leftFrame=true;
    public StorySpeaker leftSpeaker = StorySpeaker.AxelInterested;

    public StoryEffect rightEffect;
    public bool rightFrame=true;
    public bool rightIsSpeaking;
    public StorySpeaker rightSpeaker = StorySpeaker.theAI;

    public AudioClip soundEffect;

    public string textBoxText;
    public bool told;

    
    public StoryFlagSetter[] setFlagOnFrame;

    public bool returnCameraToPlayer;
    public bool lerpCameraReturn;
}
