/*
 * Runs the box-opening popup. A successful open hides hiddenButton, plays the elite or the basic
 * open animation and swaps idle sound for open sound. A failure hides the popup and reports it to
 * LootboxGUI. AnimationFinished moves on to the result popup and restarts the idle sound.
 */
using UnityEngine;

public class LootboxGUIPopupOpenBox : MonoBehaviour, LootboxInterface
{
    public Animator lootboxAnimation;
    public AudioSource lootboxIdleSound;
    public GameObject hiddenButton;
    public AudioSource lootboxOpenSound;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void disableMe()
    {
        // Restores hiddenButton, so the popup can be pressed again the next time it is shown.
        hiddenButton.SetActive(true);
        gameObject.SetActive(false);
    }

    public void OpenBox()
    {
        Debug.Log("Opening box");
        bool success = LootboxController.instance.OpenBox();
        if (success)
        {
            hiddenButton.SetActive(false);
            // Asked only after a successful open, and it picks the animation trigger.
            bool isEliteBox = LootboxController.instance.OpenedWasEliteBox();
            if (isEliteBox)
            {
                lootboxAnimation.SetTrigger("lootboxOpenElite");
            }
            else
            {
                lootboxAnimation.SetTrigger("lootboxOpenBasic");
            }

            lootboxIdleSound.Stop();
            lootboxOpenSound.Play();
        }
        else
        {
            disableMe();
            // error
            FindObjectOfType<LootboxGUI>().OpenLootboxFailed();
        }
    }

    public void AnimationFinished()
    {
        // With openedPanel at OpenBox, this closes the popup and shows the opened-box result.
        FindObjectOfType<LootboxGUI>().ClosePanel(false);
        lootboxIdleSound.Play();
    }
}
