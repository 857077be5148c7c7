/*
 * Drives the leaderboard screen: opening it syncs sidebar highlights, a modifier plus a
 * leaderboard type pick the board, and LeaderboardController loads it in a coroutine.
 * SetupLeaderboardHeader and SetupLeaderboardContent turn the controller's current data into row
 * objects. The main, endless and challenge player summaries switch between loading, error,
 * no-entry, login-prompt and filled states by a mode string. Paired rank sentinels (0, -1, -2, -3)
 * carry those states into LeaderboardPlayerInfo. Close removes one layer per call for the back
 * stack, while CloseLeaderboardPanel shuts everything at once.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardPanelManager : MonoBehaviour, ICloseable
{
    [Header("Panels and popups")]
    public GameObject mainPanelBG;
    public GameObject mainPanel;
    public GameObject leaderboardInfoPopup;
    public GameObject playerDetailsPopup;
    public GameObject popupBackground;
    public GameObject cardShadow;
    /// <summary>
    /// Lookup table matched by type string against activeLeaderboard in ActivateLeaderboardType and
    /// ActiveLeaderboard.
    /// </summary>
    public Leaderboard[] leaderboards;

    [Header("Sidebar bits")]
    public RectTransform sidebarRect;
    /// <summary>
    /// Each sidebar button may hold dropdown buttons; SetPanelOpen scans both levels to decide
    /// which to highlight.
    /// </summary>
    public LeaderboardSidebarButton[] sbButtons;

    [Header("Main panel")]
    public GameObject leaderboardErrorPanel;
    public TextMeshProUGUI leaderboardErrorText;
    public GameObject leaderboardLoadingIcon;
    public TextMeshProUGUI leaderboardTitle;
    public LeaderboardPlayerInfo playerInfo;
    public Transform leaderboardHeaderHolder;
    public Transform leaderboardListHolder;
    public GameObject leaderboardRowItemTemplate;

    [Header("Bottom linked buttons")]
    public LeaderboardModifierButton[] bottomButtons;

    [Header("Endless panel player info bits")]
    public LeaderboardPlayerInfo playerInfoEndless;

    [Header("Challenge panel player info butts")]
    public LeaderboardPlayerInfo playerInfoChallenge;
    /// <summary>
    /// Set by the first manager whose Start runs; later ones leave it alone. The modifier buttons
    /// and both popups reach the manager only through this field.
    /// </summary>
    public static LeaderboardPanelManager instance;
    /// <summary>
    /// Scratch reference to the most recently created row; it is overwritten for each row and keeps
    /// no list of rows.
    /// </summary>
    private GameObject rowItem;
    private List<LeaderboardController.LeaderboardLine> leaderboardData;

    [Header("Leaderboards")]
    public string activeLeaderboard = string.Empty;
    /// <summary>
    /// Sent with the type to LoadLeaderboardData and replaced whenever a modifier button activates.
    /// </summary>
    public string activeModifier = "Top50";

    void Start()
    {
        // The singleton must be set before Activate below, because Activate calls back through
        // instance.
        if (instance == null)
        {
            instance = this;
        }

        // All modifier buttons are dimmed first, then the first one is activated, which sets
        // activeModifier from that button and reloads the current leaderboard type.
        for (int i = 0; i < this.bottomButtons.Length; i++)
        {
            this.bottomButtons[i].Deactivate();
        }
        this.bottomButtons[0].Activate();
    }

    public void SetPanelOpen(string board = "Overall")
    {
        // Registers this panel as an ICloseable on BackHander's stack each time it opens.
        BackHander.instance.PushOntoStack(this);
        this.mainPanelBG.SetActive(true);
        this.mainPanel.SetActive(true);

        // Controller player info is cleared before the ship preview is enabled again at the end.
        LeaderboardController.instance.ClearPlayerInfo();

        // foundSub is reset for each sidebar button and records whether one of its dropdowns
        // matched board, so a parent whose child matched is not deactivated afterwards. Example:
        // with the default "Overall", a button whose own type is "Overall" gets Activate(false), a
        // button with an "Overall" dropdown gets Activate(true), and buttons with neither are
        // deactivated.
        bool foundSub = false;
        for (int i = 0; i < this.sbButtons.Length; i++)
        {
            foundSub = false;
            for (int j = 0; j < this.sbButtons[i].dropdownButtons.Length; j++)
            {
                if (this.sbButtons[i].dropdownButtons[j].type == board)
                {
                    this.sbButtons[i].Activate(true);
                    this.sbButtons[i].dropdownButtons[j].Activate(false);
                    foundSub = true;
                }
                else
                {
                    this.sbButtons[i].dropdownButtons[j].Deactivate();
                }
            }
            // A direct match on the sidebar button itself takes priority; otherwise it is
            // deactivated only when none of its dropdowns matched.
            if (this.sbButtons[i].type == board)
            {
                this.sbButtons[i].Activate(false);
            }
            else if (!foundSub)
            {
                this.sbButtons[i].Deactivate();
            }
        }

        this.SetSidebarDirty();

        // Shows the summary ship and reloads the cosmetic loadouts.
        this.playerInfo.EnableShip();
    }

    public void SetInactiveAllModifierButtons()
    {
        for (int i = 0; i < this.bottomButtons.Length; i++)
        {
            this.bottomButtons[i].Deactivate();
        }
    }

    /// <summary>
    /// Always reloads the current type, even when mod equals the current modifier.
    /// </summary>
    public void SetModifier(string mod)
    {
        this.activeModifier = mod;
        this.ActivateLeaderboardType(this.activeLeaderboard);
    }

    /// <summary>
    /// Deactivates each top-level sidebar button, not their dropdowns, and then rebuilds the
    /// sidebar layout.
    /// </summary>
    public void DisableAllSidebarButtons()
    {
        for (int i = 0; i < this.sbButtons.Length; i++)
        {
            this.sbButtons[i].Deactivate();
        }
        this.SetSidebarDirty();
    }

    public void SetSidebarDirty()
    {
        // ForceRebuildLayoutImmediate recalculates the sidebar layout right away instead of
        // waiting for the canvas's next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.sidebarRect);
    }

    public void ActivateLeaderboardType(string type)
    {
        // Without a controller nothing changes, not even activeLeaderboard.
        if(LeaderboardController.instance == null)
        {
            return;
        }
        // Stored before the search, so an unknown type still becomes active and ActiveLeaderboard
        // then returns null.
        this.activeLeaderboard = type;

        // Each matching entry starts its own load, so unique types give exactly one. With no match
        // the title stays unchanged and nothing loads.
        for (int i = 0; i < this.leaderboards.Length; i++)
        {
            if (this.leaderboards[i].type == this.activeLeaderboard)
            {
                this.leaderboardTitle.text = this.leaderboards[i].title;
                StartCoroutine(this.LoadLeaderboard());
            }
        }
    }

    IEnumerator LoadLeaderboard()
    {
        // Old rows are destroyed before the loading icon appears; Destroy removes them at the end
        // of the frame, not at once.
        foreach (Transform child in this.leaderboardListHolder.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        this.leaderboardLoadingIcon.SetActive(true);
        this.leaderboardErrorPanel.SetActive(false);

        // The main summary shows "Loading..." through the 0,0 rank sentinel while data is fetched.
        this.SetPlayerInfoAsLoading("leaderboard");

        // The fetch runs as a separate coroutine with the active type and modifier; this coroutine
        // does not wait for it and ends after yielding one frame.
        StartCoroutine(LeaderboardController.instance.LoadLeaderboardData(this.activeLeaderboard, this.activeModifier));

        yield return null;
    }
    
    public void LoadPlayerInfoEndless(string type)
    {
        // Example: type "Daily" sets the title "Endless: Daily" and requests "EndlessDaily" in
        // "endless" mode with both IDs 0.
        this.playerInfoEndless.SetLeaderboardTitle("Endless: " + type);
        StartCoroutine(LeaderboardController.instance.LoadPlayerScore("Endless" + type, "endless", 0, 0));
    }

    public void LoadPlayerInfoChallenge(string type)
    {
        // Like the endless case but with the "Challenge" prefix and no title call.
        StartCoroutine(LeaderboardController.instance.LoadPlayerScore("Challenge" + type, "challenge", 0, 0));
    }

    /// <summary>
    /// This method and the state methods after it switch on the same mode strings, and an unknown
    /// mode does nothing. The challenge summary never gets a rank or ship call, so only its name
    /// and score change.
    /// </summary>
    public void SetPlayerInfoAsLoading(string type = "leaderboard")
    {
        switch (type)
        {
            case "leaderboard":
                // Rank 0,0 is the loading sentinel in SetPlayerRank.
                this.playerInfo.SetPlayerScore(0); 
                this.playerInfo.SetPlayerRank(0, 0);
                break;
            case "endless":
                // Here and in the next two methods, the endless and challenge modes clear
                // controller player info first; the leaderboard mode does not.
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoEndless.EnableShip();
                this.playerInfoEndless.SetPlayerScore(0);
                this.playerInfoEndless.SetPlayerRank(0, 0);
                break;
            case "challenge":
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoChallenge.SetPlayerScore(0);
                break;
        }
    }

    public void SetPlayerInfoError(string type = "leaderboard")
    {
        switch (type)
        {
            case "leaderboard":
                this.playerInfo.SetPlayerName("Error...");
                this.playerInfo.SetPlayerScore(0);
                // -1,-1 shows "Error loading data!".
                this.playerInfo.SetPlayerRank(-1, -1);
                break;
            case "endless":
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoEndless.EnableShip();
                this.playerInfoEndless.SetPlayerName("Error...");
                this.playerInfoEndless.SetPlayerScore(0);
                this.playerInfoEndless.SetPlayerRank(-1, -1);
                break;
            case "challenge":
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoChallenge.SetPlayerName("Error...");
                this.playerInfoChallenge.SetPlayerScore(0);
                break;
        }
    }

    public void SetPlayerNullEntry(string type = "leaderboard")
    {
        switch (type)
        {
            case "leaderboard":
                this.playerInfo.SetPlayerName(LeaderboardController.instance.userName);
                this.playerInfo.SetPlayerScore(0);
                // -2,-2 shows "No rank yet!" under the controller's stored userName.
                this.playerInfo.SetPlayerRank(-2, -2);
                break;
            case "endless":
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoEndless.EnableShip();
                this.playerInfoEndless.SetPlayerName(LeaderboardController.instance.userName);
                this.playerInfoEndless.SetPlayerScore(0);
                this.playerInfoEndless.SetPlayerRank(-2, -2);
                break;
            case "challenge":
                LeaderboardController.instance.ClearPlayerInfo();
                this.playerInfoChallenge.SetPlayerName(LeaderboardController.instance.userName);
                this.playerInfoChallenge.SetPlayerScore(0);
                break;
        }
    }

    public void SetPlayerInfoWaiting(string type = "leaderboard")
    {
        switch (type)
        {
            case "leaderboard":
                this.playerInfo.EnableShip();
                this.playerInfo.SetPlayerName("Please login!");
                this.playerInfo.SetPlayerScore(0);
                // -3,-3 shows "Player stats unavailable."; none of the modes in this method clear
                // controller player info.
                this.playerInfo.SetPlayerRank(-3, -3);
                break;
            case "endless":
                this.playerInfoEndless.EnableShip();
                this.playerInfoEndless.SetPlayerName("Please login!");
                this.playerInfoEndless.SetPlayerScore(0);
                this.playerInfoEndless.SetPlayerRank(-3, -3);
                break;
            case "challenge":
                this.playerInfoChallenge.SetPlayerName("Please login!");
                this.playerInfoChallenge.SetPlayerScore(0);
                break;
        }
    }

    /// <summary>
    /// Copies the controller's current icon, name, score, rank and points-to-next-rank into the
    /// chosen summary, read at call time.
    /// </summary>
    public void SetupPlayerInfo(string type = "leaderboard")
    {
        switch (type)
        {
            case "leaderboard":
                this.playerInfo.EnableShip();
                this.playerInfo.SetPlayerIcon(LeaderboardController.instance.GetPlayerIcon());
                this.playerInfo.SetPlayerName(LeaderboardController.instance.GetPlayerName());
                this.playerInfo.SetPlayerScore(LeaderboardController.instance.GetPlayerScore());
                this.playerInfo.SetPlayerRank(LeaderboardController.instance.GetPlayerRank(), LeaderboardController.instance.GetPlayerRankUpIn());
                break;
            case "endless":
                this.playerInfoEndless.EnableShip();
                this.playerInfoEndless.SetPlayerIcon(LeaderboardController.instance.GetPlayerIcon());
                this.playerInfoEndless.SetPlayerName(LeaderboardController.instance.GetPlayerName());
                this.playerInfoEndless.SetPlayerScore(LeaderboardController.instance.GetPlayerScore());
                this.playerInfoEndless.SetPlayerRank(LeaderboardController.instance.GetPlayerRank(), LeaderboardController.instance.GetPlayerRankUpIn());
                break;
            case "challenge":
                this.playerInfoChallenge.SetPlayerName(LeaderboardController.instance.GetPlayerName());
                this.playerInfoChallenge.SetPlayerScore(LeaderboardController.instance.GetPlayerScore());
                break;
        }
    }

    public void SetupLeaderboardHeader()
    {
        // The header holder is emptied so that one header row remains once the frame ends.
        foreach (Transform child in this.leaderboardHeaderHolder.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // The copy is parented with its world position kept, then its scale, rotation and z are
        // reset so it sits flat in the holder whatever the template's transform was.
        this.rowItem = Instantiate(this.leaderboardRowItemTemplate);
        this.rowItem.transform.SetParent(this.leaderboardHeaderHolder.transform);
        this.rowItem.transform.localScale = Vector3.one;
        this.rowItem.transform.localRotation = this.leaderboardHeaderHolder.transform.localRotation;
        this.rowItem.transform.localPosition = new Vector3(this.rowItem.transform.localPosition.x, this.rowItem.transform.localPosition.y, 0f);
        // isHeader is set before the setters, and SetupRow is called last, once headers, widths
        // and alignments are assigned.
        this.rowItem.GetComponent<LeaderboardRowItem>().isHeader = true;
        this.rowItem.GetComponent<LeaderboardRowItem>().SetDataset(LeaderboardController.instance.GetHeaders());
        this.rowItem.GetComponent<LeaderboardRowItem>().SetWidths(LeaderboardController.instance.GetColWidths());
        this.rowItem.GetComponent<LeaderboardRowItem>().SetAlignments(LeaderboardController.instance.GetColAlignments());
        this.rowItem.GetComponent<LeaderboardRowItem>().SetupRow();

    }

    public void SetupLeaderboardContent()
    {
        foreach (Transform child in this.leaderboardListHolder.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Holds the list the controller returns at this moment; an empty list leaves the holder
        // with no rows.
        this.leaderboardData = LeaderboardController.instance.GetLeaderboardData();

        for (int i = 0; i < leaderboardData.Count; i++)
        {
            this.rowItem = Instantiate(this.leaderboardRowItemTemplate);
            this.rowItem.transform.SetParent(this.leaderboardListHolder.transform);
            this.rowItem.transform.localScale = Vector3.one;
            this.rowItem.transform.localRotation = this.leaderboardListHolder.transform.localRotation;
            this.rowItem.transform.localPosition = new Vector3(this.rowItem.transform.localPosition.x, this.rowItem.transform.localPosition.y, 0f);
            // Each row keeps its leaderboard and entry IDs, the same pair of values
            // OpenPlayerDetailsPopup takes.
            this.rowItem.GetComponent<LeaderboardRowItem>().SetUniqueID(this.leaderboardData[i].leaderboardID, this.leaderboardData[i].entryID);
            this.rowItem.GetComponent<LeaderboardRowItem>().SetDataset(this.leaderboardData[i].data.ToArray());
            // Widths and alignments come from the same controller calls as the header.
            this.rowItem.GetComponent<LeaderboardRowItem>().SetWidths(LeaderboardController.instance.GetColWidths());
            this.rowItem.GetComponent<LeaderboardRowItem>().SetAlignments(LeaderboardController.instance.GetColAlignments());
            // The player's own line is flagged before SetupRow runs.
            if (this.leaderboardData[i].isPlayer)
            {
                this.rowItem.GetComponent<LeaderboardRowItem>().SetAsPlayer();
            }
            this.rowItem.GetComponent<LeaderboardRowItem>().SetupRow();
        }
    }


    /// <summary>
    /// Linear search that returns the first entry whose type matches, or null.
    /// LeaderboardInfoPopup.SetData and the details popup read .title straight from the result, so
    /// activeLeaderboard must name a configured entry when they run.
    /// </summary>
    public Leaderboard ActiveLeaderboard()
    {
        for (int i = 0; i < this.leaderboards.Length; i++)
        {
            if (this.leaderboards[i].type == this.activeLeaderboard)
            {
                return this.leaderboards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Closes one layer per call in a fixed order: the player details popup, then the info popup,
    /// then the panel. Returns false when a popup was closed and true only when the panel itself
    /// got its Exit trigger.
    /// </summary>
    public bool Close()
    {
        if (this.playerDetailsPopup.activeSelf == true)
        {
            this.playerDetailsPopup.GetComponent<Animator>().SetTrigger("Exit");
            this.cardShadow.SetActive(false);
            LeaderboardController.instance.ClearPlayerInfo();
            // The summary ship, hidden while the details popup was open, is shown again.
            this.playerInfo.EnableShip();
            return false;
        }

        if (this.leaderboardInfoPopup.activeSelf == true)
        {
            this.leaderboardInfoPopup.GetComponent<Animator>().SetTrigger("Exit");
            this.popupBackground.SetActive(false);
            return false;
        }

        this.mainPanelBG.SetActive(false);
        // Hiding the summary ship also tells the controller to stop loading player info, through
        // DisableShip.
        this.playerInfo.DisableShip();
        this.mainPanel.GetComponent<Animator>().SetTrigger("Exit");
        return true;
    }

    /// <summary>
    /// Shuts everything in one call with no return value and no BackHander call; the info popup
    /// gets its Exit trigger after the panel's.
    /// </summary>
    public void CloseLeaderboardPanel()
    {
        if (this.playerDetailsPopup.activeSelf == true)
        {
            this.playerDetailsPopup.GetComponent<Animator>().SetTrigger("Exit");
            this.cardShadow.SetActive(false);
            LeaderboardController.instance.ClearPlayerInfo();
            this.playerInfo.EnableShip();
        }

        mainPanelBG.SetActive(false);
        this.playerInfo.DisableShip();
        this.mainPanel.GetComponent<Animator>().SetTrigger("Exit");

        if (this.leaderboardInfoPopup.activeSelf == true)
        {
            this.leaderboardInfoPopup.GetComponent<Animator>().SetTrigger("Exit");
            this.popupBackground.SetActive(false);
        }
    }

    public void OpenLeaderboardInfoPopup()
    {
        // The popup is shown, then filled from the active leaderboard entry.
        this.leaderboardInfoPopup.SetActive(true);
        this.popupBackground.SetActive(true);
        this.leaderboardInfoPopup.GetComponent<LeaderboardInfoPopup>().SetData();
    }

    public void CloseLeaderboardInfoPopup()
    {
        this.leaderboardInfoPopup.GetComponent<Animator>().SetTrigger("Exit");
        this.popupBackground.SetActive(false);
    }

    public void OpenCurrentPlayerDetailsPopup()
    {
        // Opens only when the controller has both a non-empty user ID and user type; otherwise
        // nothing happens.
        if (LeaderboardController.instance.userID != string.Empty && LeaderboardController.instance.userType != string.Empty)
        {
            this.OpenPlayerDetailsPopup(0, 0);
        }
    }

    /// <summary>
    /// The summary ship is hidden while the popup shows its own; shipImage is switched on here, but
    /// SetData turns it off again until data loads.
    /// </summary>
    public void OpenPlayerDetailsPopup(int leaderboardID = 0, int itemID = 0)
    {
        this.playerInfo.DisableShip();
        this.playerDetailsPopup.SetActive(true);
        this.cardShadow.SetActive(true);
        this.playerDetailsPopup.GetComponent<LeaderboardPlayerDetailsPopup>().shipImage.SetActive(true);
        this.playerDetailsPopup.GetComponent<LeaderboardPlayerDetailsPopup>().SetData(leaderboardID, itemID);
    }

    public void ClosePlayerDetailsPopup()
    {
        // Reverses the opening steps: popup ship off, Exit animation, shadow off, controller
        // player info cleared and summary ship restored.
        this.playerDetailsPopup.GetComponent<LeaderboardPlayerDetailsPopup>().shipImage.SetActive(false);
        this.playerDetailsPopup.GetComponent<Animator>().SetTrigger("Exit");
        this.cardShadow.SetActive(false);
        LeaderboardController.instance.ClearPlayerInfo();
        this.playerInfo.EnableShip();
    }
}
