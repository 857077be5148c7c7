/*
 * Generic popup closer: Close fires the "Exit" trigger and hides the background at once, and
 * disableMe deactivates the object.
 */
using UnityEngine;

public class LootboxGenericClose : MonoBehaviour, LootboxInterface
{

    public GameObject popupBG;


    public void disableMe()
    {
        gameObject.SetActive(false);
    }

    public void Close()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("Exit");
        popupBG.SetActive(false);
    }
}
