/*
 * Finish deactivates the GameObject this component is attached to, hiding it.
 */
using UnityEngine;

public class LootboxAwardGUI : MonoBehaviour
{
    public void Finish()
    {
        gameObject.SetActive(false);
    }
    
}
