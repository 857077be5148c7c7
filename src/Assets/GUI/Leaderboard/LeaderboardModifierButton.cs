/*
 * Bottom modifier toggle: activating one dims every sibling to half alpha, shows itself at full
 * alpha, and reloads the current leaderboard type with this modifier.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LeaderboardModifierButton : MonoBehaviour
{
    public CanvasGroup buttonCanvas;
    public string modifier;

    public void Activate()
    {
        LeaderboardPanelManager.instance.SetInactiveAllModifierButtons();
        this.buttonCanvas.alpha = 1f;
        LeaderboardPanelManager.instance.SetModifier(this.modifier);
    }

    public void Deactivate()
    {
        this.buttonCanvas.alpha = 0.5f;
    }
}
