/*
 * Player summary box shared by the leaderboard panels. Its setters write name, icon, score and
 * rank text and rebuild the layout, with each text or image reference null-checked so a panel can
 * leave fields unassigned. EnableShip and DisableShip switch the shared cosmetic preview on and
 * off, and SetPlayerRank turns paired sentinel values into status messages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;

public class LeaderboardPlayerInfo : MonoBehaviour
{
    public Image playerIcon;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI playerScore;
    public TextMeshProUGUI playerRank;
    public RectTransform playerInfoRect;
    public GameObject playerShip;
    public GameObject disabledShipIcon;
    public TextMeshProUGUI leaderboardTitle;

    public void SetLeaderboardTitle(string title)
    {
        if (leaderboardTitle != null)
        {
            leaderboardTitle.text = title;
        }
    }

    /// <summary>
    /// Enables the preview scene, moves its camera to the leaderboard view and lets the boat move
    /// before showing the ship.
    /// </summary>
    public void EnableShip()
    {
        CosmeticPreviewScene.instance.Enable();
        CosmeticPreviewScene.instance.moveCamera(CosmeticType.Leaderboard);
        CosmeticPreviewScene.instance.GetComponentInChildren<CosmeticBoatHolder>(true).allowMovement = true;
        if (this.playerShip != null)
        {
            this.playerShip.SetActive(true);
        }
        if (this.disabledShipIcon != null)
        {
            this.disabledShipIcon.SetActive(false);
        }
        CosmeticLoader[] cosmeticLoader = FindObjectsOfType<CosmeticLoader>();

        if(cosmeticLoader != null && cosmeticLoader.Length > 0)
        {
            for (int i = 0; i < cosmeticLoader.Length; i++)
            {
                if (cosmeticLoader[i].previewManager)
                {
                    // Loadouts reload with true only when the controller exists and has a
                    // non-empty userID.
                    cosmeticLoader[i].LoadCosmeticLoadout(LeaderboardController.instance != null && LeaderboardController.instance.userID != string.Empty);
                }
            }
        }
    }

    public void DisableShip()
    {
        if (this.playerShip != null)
        {
            this.playerShip.SetActive(false);
        }
        if (this.disabledShipIcon != null)
        {
            this.disabledShipIcon.SetActive(true);
        }
        // Hiding the ship also tells the controller to stop loading player info.
        LeaderboardController.instance.StopLoadingPlayerInfo();
    }

    public void SetPlayerIcon(Sprite newIcon)
    {
        if (this.playerIcon != null)
        {
            this.playerIcon.sprite = newIcon;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerInfoRect);
    }

    public void SetPlayerName(string newName)
    {
        if (this.playerName != null)
        {
            this.playerName.text = newName;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerInfoRect);
    }

    public void SetPlayerScore(long newScore)
    {
        if (this.playerScore != null)
        {
            // Example: 1234567 becomes "1,234,567 points" with an English culture's separator.
            this.playerScore.text = string.Format("{0:N0}", newScore) + " points";
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.playerInfoRect);
    }

    public void SetPlayerRank(int newRank, int rankUpIn)
    {
        if (this.playerRank == null)
        {
            return;
        }
        // Sentinels apply only when both arguments hold the same value: 0 for loading, -1 for
        // error, -2 for no rank and -3 for stats unavailable. Any other pair is shown as a rank,
        // e.g. (0, 5) gives "Rank 0 (Rank up in 5 points)".
        if (newRank == 0 && rankUpIn == 0)
        {
            this.playerRank.text = "Loading...";
        }
        else if (newRank == -1 && rankUpIn == -1)
        {
            this.playerRank.text = "Error loading data!";
        }
        else if (newRank == -2 && rankUpIn == -2)
        {
            this.playerRank.text = "No rank yet!";
        }
        else if (newRank == -3 && rankUpIn == -3)
        {
            this.playerRank.text = "Player stats unavailable.";
        }
        else
        {
            this.playerRank.text = "Rank " + string.Format("{0:N0}", newRank);
            // The rank-up suffix is added only for a positive value, so (1234, 0) gives just "Rank
            // 1,234".
            if (rankUpIn > 0)
            {
                this.playerRank.text = this.playerRank.text + " (Rank up in " + string.Format("{0:N0}", rankUpIn) + " points)";
            }
        }
    }
}
