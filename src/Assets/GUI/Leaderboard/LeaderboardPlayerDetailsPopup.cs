/*
 * Shows one player's card for the active leaderboard. SetData clears every field, shows the
 * loading icon and asks LeaderboardController to load the entry in "popup" mode. The card then
 * ends in one of two states: SetErrorState shows an error line under the board title, and
 * LoadDataIntoPopup fills in name, rank, points, the cosmetic preview and one subsystem row for
 * each parsed entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardPlayerDetailsPopup : MonoBehaviour
{
    public RectTransform playerDetailsRect;
    public RectTransform playerPointsRect;
    public TextMeshProUGUI lbTitle;
    public TextMeshProUGUI playerName;
    public Image playerIcon;
    public TextMeshProUGUI playerRank;
    public GameObject shipImage;
    public Transform ssHolder;
    public GameObject playerPointsHolder;
    public TextMeshProUGUI playerPoints;
    public GameObject playerSSTemplate;
    public GameObject loadingIcon;
    private GameObject ssItem;
    /// <summary>
    /// LoadDataIntoPopup assigns the controller's own list here, so this refers to that list rather
    /// than holding a copy.
    /// </summary>
    private List<LeaderboardController.LabeledInfo> subsystems = new List<LeaderboardController.LabeledInfo>();
    
    public void SetData(int leaderboardID, int itemID)
    {
        this.loadingIcon.SetActive(true);
        this.shipImage.SetActive(false);
        this.lbTitle.text = string.Empty;
        this.playerName.text = string.Empty;
        this.playerIcon.gameObject.SetActive(false);
        this.playerRank.text = string.Empty;
        // Subsystem rows from the previous player are destroyed; Destroy takes effect at the end
        // of the frame.
        foreach (Transform child in this.ssHolder.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        this.playerPointsHolder.SetActive(false);
        // The manager's active type selects the board, and leaderboardID and itemID are passed
        // through unchanged.
        StartCoroutine(LeaderboardController.instance.LoadPlayerScore(LeaderboardPanelManager.instance.activeLeaderboard, "popup", leaderboardID, itemID));
    }

    public void SetErrorState()
    {
        this.loadingIcon.SetActive(false);
        this.shipImage.SetActive(false);
        // Reads ActiveLeaderboard().title directly, so the manager's activeLeaderboard must match
        // a configured entry.
        this.lbTitle.text = LeaderboardPanelManager.instance.ActiveLeaderboard().title;
        this.playerName.text = "Error! No data?";
        this.playerIcon.gameObject.SetActive(false);
        this.playerRank.text = string.Empty;
        this.playerPointsHolder.SetActive(false);
        this.playerPoints.text = string.Empty;
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerDetailsRect);
    }

    public void LoadDataIntoPopup()
    {
        this.loadingIcon.SetActive(false);
        this.shipImage.SetActive(true);
        this.lbTitle.text = LeaderboardPanelManager.instance.ActiveLeaderboard().title;
        this.playerName.text = LeaderboardController.instance.playerName;
        this.playerIcon.gameObject.SetActive(true);
        // N0 groups digits with the current culture's separator and drops decimals, e.g. 12345
        // becomes "12,345" in an English culture; the size tag shrinks the "Rank" label.
        this.playerRank.text = "<size=-10>Rank</size>\n<b>" + string.Format("{0:N0}", LeaderboardController.instance.playerRank) + "</b>";
        this.playerPointsHolder.SetActive(true);
        this.playerPoints.text = string.Format("{0:N0}", LeaderboardController.instance.playerScore) + " points";
        CosmeticLoader[] cosmeticLoader = FindObjectsOfType<CosmeticLoader>();

        if(cosmeticLoader != null && cosmeticLoader.Length > 0)
        {
            for (int i = 0; i < cosmeticLoader.Length; i++)
            {
                // Only loaders flagged previewManager reload, and here always with true.
                if (cosmeticLoader[i].previewManager)
                {
                    cosmeticLoader[i].LoadCosmeticLoadout(true);
                }
            }
        }

        this.subsystems = LeaderboardController.instance.playerSubsystems;
        for (int i = 0; i < subsystems.Count; i++)
        {
            int result;
            int level;
            LeaderboardController.LabeledInfo subsystem = subsystems[i];

            // The label is read as a subsystem ID and the content as a level, and an entry where
            // either is not an integer is skipped. Example: label "4" with content "2" creates a
            // row through SetData(4, 2).
            if (int.TryParse(subsystem.label, out result))
            {
                if (int.TryParse(subsystems[i].content, out level))
                {
                    ssItem = Instantiate(this.playerSSTemplate);
                    ssItem.transform.SetParent(this.ssHolder.transform);
                    ssItem.transform.localScale = Vector3.one;
                    ssItem.transform.localRotation = this.ssHolder.transform.localRotation;
                    ssItem.transform.localPosition = new Vector3(ssItem.transform.localPosition.x, ssItem.transform.localPosition.y, 0f);
                    ssItem.GetComponent<LeaderboardPlayerSSItem>().SetData(result, level);
                }
            }
        }
        // The three rects are rebuilt right after the text and rows change.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerDetailsRect);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerPointsRect);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.ssHolder.GetComponent<RectTransform>());
    }
}
