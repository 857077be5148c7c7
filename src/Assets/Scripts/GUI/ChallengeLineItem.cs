/*
 * Drives one row of a challenge list. It shows whether each of the three difficulties is complete
 * or locked, fills in its title and icon, and acts as one choice in an exclusive set through a
 * GameModeGUIController. SetController must be called before Activate, because Activate uses that
 * controller. The selected row is shown at full opacity and the other rows at half opacity.
 */
using UnityEngine;
using TMPro;

public class ChallengeLineItem : MonoBehaviour {
    public TextMeshProUGUI TitleText;
    public CanvasGroup Fader;
    public UnityEngine.UI.Image icon;

    public ChallengeMissionStatusIndicator easyIndicator,normalIndicator,insaneIndicator;

    GameModeGUIController controller;

    public string Code;
    bool Active;

    /// <summary>
    /// Each flag drives its own indicator, so all three are refreshed on every call.
    /// </summary>
    public void SetIndicators(bool easyComplete, bool normalComplete, bool insaneComplete){
        if(easyComplete){
            easyIndicator.SetComplete ();
        }else{
            easyIndicator.SetIncomplete ();
        }
        if(normalComplete){
            normalIndicator.SetComplete ();
        }else{
            normalIndicator.SetIncomplete ();
        }
        if(insaneComplete){
            insaneIndicator.SetComplete ();
        }else{
            insaneIndicator.SetIncomplete ();
        }
    }
    /// <summary>
    /// Lock state is separate from completion and toggles only the lock icon, so a difficulty can
    /// show as locked and complete at once.
    /// </summary>
    public void SetLockedIndicators(bool easyLocked, bool normalLocked, bool insaneLocked){
        Debug.Log ("Setting locked indicators..." + easyLocked + ", " + normalLocked + ", " + insaneLocked);
        if(easyLocked){
            easyIndicator.SetLocked ();
        }else{
            easyIndicator.SetUnlocked ();
        }
        if(normalLocked){
            normalIndicator.SetLocked ();
        }else{
            normalIndicator.SetUnlocked ();
        }
        if(insaneLocked){
            insaneIndicator.SetLocked ();
        }else{
            insaneIndicator.SetUnlocked ();
        }
    }
    /// <summary>
    /// Returning early when already active stops a repeat click from clearing the other rows and
    /// setting the level again.
    /// </summary>
    public void Activate() {
        if (Active)
            return;
        // The list-wide deactivation runs before this row's fade and flag are set, so it cannot
        // undo them if it reaches this row.
        controller.DeactivateAllChallengeListItems();
        Fader.alpha = 1f;
        controller.SetChallengeLevel(Code);
        Active = true;
    }
    /// <summary>
    /// Sets the same opacity and flag as Activate, but does not ask the controller to deactivate
    /// other rows or set the level.
    /// </summary>
    public void ActivateQuietly() {
        Active = true;
        Fader.alpha = 1f;
    }

    /// <summary>
    /// With no Fader assigned, nothing changes, and Active keeps its previous value.
    /// </summary>
    public void Deactivate(){
        if(Fader!=null){
            Fader.alpha = 0.5f;
            Active = false;
        }
    }

    public void SetLevelCode(string code) {
        Code = code;
    }

    public void SetIcon(Sprite newSprite)
    {
        icon.sprite = newSprite;
    }

    /// <summary>
    /// Replaces the *name* placeholder in the current text. Only the first call has an effect,
    /// because later calls find no placeholder left.
    /// </summary>
    public void SetTitle(string title) {
        TitleText.text = TitleText.text.Replace("*name*", title);
    }

    public void SetController(GameModeGUIController newController) {
        controller = newController;
    }
}
