/*
 * Passes FinishedAnimation on to the scene's open-box popup, which advances to the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootboxOpenBoxMessageHandler : MonoBehaviour
{
    public void FinishedAnimation()
    {
        FindObjectOfType<LootboxGUIPopupOpenBox>().AnimationFinished();
    }
}
