/*
 * Fills the info popup's title and body text from the panel manager's active leaderboard entry,
 * then rebuilds the popup's layout immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardInfoPopup : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI info;
 
    public void SetData()
    {
        this.title.text = LeaderboardPanelManager.instance.ActiveLeaderboard().title;
        this.info.text = LeaderboardPanelManager.instance.ActiveLeaderboard().info;
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.gameObject.GetComponent<RectTransform>());
    }
}
