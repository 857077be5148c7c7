/*
 * Runs one expandable panel of the game-mode menu, with the isEndless and isChallenges flags
 * choosing which setup it performs. Unfolding a panel folds every sibling in otherPanels through
 * FoldToZero, and BackToModeList brings them all back through UnfoldToSmall; DOTween animates
 * every size, position and fade. For endless mode, Start keeps each label's authored text as a
 * template with *token* placeholders, and ActivateButton fills those templates from
 * EndlessController for the chosen difficulty. For challenges, LoadChallengeList builds one list
 * item per ChallengeController challenge, and SetChallengeLevel or ChallengeModeButtonPress then
 * drive LoadChallenge and SetLoadout. currentChallenge and currentMode hold the selection and are
 * copied into ChallengeController's tags, and Update refreshes the nanocore count and boost timer
 * text on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


/// <summary>
/// Each panel in the menu carries its own instance, set up in the Inspector. The flags and object
/// references decide which branches run. Start must run before any endless or challenge text is
/// filled, because the templates are read from the labels at that point.
/// </summary>
public class GameModeGUIController : MonoBehaviour
{
    /// <summary>
    /// isEndless and isChallenges pick the branches taken in Start, UnfoldToMax, ActivateButton and
    /// OpenLeaderboard. In OpenLeaderboard the endless branch wins if both are set.
    /// </summary>
    public bool isCampaign = false;
    public bool isEndless = false;
    public bool isChallenges = false;
    /// <summary>
    /// Siblings that UnfoldToMax collapses with FoldToZero, and that BackToModeList restores with
    /// UnfoldToSmall.
    /// </summary>
    public GameModeGUIController[] otherPanels;
    /// <summary>
    /// In UnfoldToMax, the button whose mode string matches the stored endless type in upper case
    /// ("EASY", "NORMAL", "INSANE" or "HARDCORE") is activated.
    /// </summary>
    public ModeDifficultyButton[] modeButtons;
    public GameObject backButton;
    public GameObject launchButton;
    public GameObject unfoldButton;
    public GameObject modeDesc1;
    public GameObject modeDesc2;
    public GameObject content;
    private float opacityCache = 1.0f;
    public RectTransform mainRectTrans;
    /// <summary>
    /// Folded resting Y of the panel. OnEnable and UnfoldToSmall return the panel here, while
    /// UnfoldToMax moves it to 0.
    /// </summary>
    public float mainRectPosYOriginal;
    [Header("Endless bits")]
    public TextMeshProUGUI endlessDescription;
    public TextMeshProUGUI endlessLockedDescription;
    public TextMeshProUGUI endlessPBWaveCount;
    public TextMeshProUGUI endlessPBRUCount;
    public TextMeshProUGUI endlessPBLBCount;
    public TextMeshProUGUI endlessRules;
    public GameObject endlessLockedInfo;
    public GameObject endlessUnlockedInfo;
    public Color endlessMultiColourInactive;
    public Color endlessMultiColourActive;
    public Color endlessBoostColourActive;
    public TextMeshProUGUI endlessMultiDesc;
    public TextMeshProUGUI endlessBoostDesc;
    public GameObject boostPanel;
    public GameObject multiplierPanel;
    public GameObject boostPanelBoostedInfo;
    public GameObject boostPanelNotBoostedInfo;
    public TextMeshProUGUI boostPanelNanocoresCount;
    public GameObject buyNanocoresPanel;
    public GameObject endlessCashoutScreen;
    public TextMeshProUGUI endlessCSWaves;
    public TextMeshProUGUI endlessCSReward;
    public TextMeshProUGUI endlessCSFee;
    /// <summary>
    /// The template fields below hold the authored label text captured in Start. The live labels
    /// are overwritten on every fill, so these copies are the only source for the placeholders.
    /// </summary>
    private string endlessDescriptionTemplate;
    private string endlessPBWaveCountTemplate;
    private string endlessPBRUCountTemplate;
    private string endlessPBLBCountTemplate;
    private string endlessRulesTemplate;
    private string endlessLockedDescriptionTemplate;
    private string endlessMultiDescTemplate;
    private string endlessBoostDescTemplate;
    /// <summary>
    /// Put in place of *nanocoreamount* in the rules text when the mode's nanocore wave count is
    /// not "0". For example, a count of 10 turns *nanowaves* into "10", so the clause ends in
    /// "every 10 waves".
    /// </summary>
    public string endlessNanocoreDescriptionTemplate = ", <color=#33ff33>1 nanocore</color> every *nanowaves* waves";
    private string endlessCSWavesTemplate;
    private string endlessCSRewardTemplate;
    private string endlessCSFeeTemplate;
    /// <summary>
    /// The caches are filled per difficulty by the switch in ActivateButton and substituted
    /// afterwards. endlessSectorReqCache is set only on the locked path, and the others only on the
    /// unlocked path.
    /// </summary>
    private string endlessModeCache;
    private string endlessPBWavesCache;
    private string endlessPBRUCache;
    private string endlessPBLBCache;
    private string endlessDeathFeeCache;
    private string endlessLivesCache;
    private string endlessRewardCache;
    private string endlessRewardIncreaseCache;
    private string endlessRetryFeeCache;
    private string endlessSectorReqCache;
    private string endlessNanocoreCache;
    [Header("Challenge bits")]
    public RectTransform challengeListHolder;
    /// <summary>
    /// Tag of the selected challenge. Null or empty means nothing has been picked yet, and
    /// LoadChallengeList then activates the first item.
    /// </summary>
    private string currentChallenge;
    /// <summary>
    /// Mode string of the selected challenge: "Easy", "Normal" or "Insane", in exactly that case.
    /// SetChallengeLevel sets it to "Easy" the first time a challenge is chosen.
    /// </summary>
    private string currentMode;
    public GameObject challengeListItemPrefab;
    /// <summary>
    /// Working reference to the item most recently instantiated. It is reused on every iteration,
    /// so it holds no lasting state.
    /// </summary>
    private GameObject challengeListItemObject;
    /// <summary>
    /// Rebuilt from the list holder's children at the end of LoadChallengeList. It is null until
    /// that method has run once, so DeactivateAllChallengeListItems depends on the list having been
    /// loaded.
    /// </summary>
    private ChallengeLineItem[] challengeLineItems;
    public TextMeshProUGUI challengeTitle;
    public Image challengeIcon;
    public TextMeshProUGUI challengeDescription;
    public GameObject challengeRulesHeader;
    public GameObject challengeRulesText;
    public GameObject challengeRewardHeader;
    public GameObject challengeRewardText;
    public TextMeshProUGUI challengeRules;
    public TextMeshProUGUI challengeReward;
    public GameObject challengeEasyModeButton;
    public GameObject challengeNormalModeButton;
    public GameObject challengeInsaneModeButton;
    public RectTransform challengeLoadoutHardpointListHolder;
    public RectTransform challengeLoadoutDroneListHolder;
    public RectTransform challengeLoadoutSubsystemListHolder;
    public GameObject challengeLoadoutItemPrefab;
    private GameObject challengeLoadoutItemObject;
    public GameObject challengeSubsystemItemPrefab;
    private GameObject challengeSubsystemItemObject;
    public GameObject challengeHardpointHeader;
    public GameObject challengeDroneHeader;
    public GameObject challengeSubsystemHeader;
    public GameObject challengeHardpointList;
    public GameObject challengeDroneList;
    public GameObject challengeSubsystemList;
    public GameObject challengeLBBox;
    public GameObject challengeLockedBox;
    public TextMeshProUGUI challengeLockedMessage;
    /// <summary>
    /// The default template is just the two tokens joined together. A completed Easy mission
    /// becomes the completion snippet followed by "Easy", and an incomplete one becomes plain
    /// "Easy".
    /// </summary>
    public string challengeButtonTemplate = "*STATUS*" + "*MODE*";
    public string challengeButtonCompleteSnippet = "<size=-9><sprite=14></size>";
    private string challengeLockedMessageTemplate;

    /// <summary>
    /// Templates are captured once, from the labels' text as authored. Later fills replace the
    /// labels' text, so reading it again after a fill would lose the *tokens*. Endless and
    /// challenge panels capture only their own set.
    /// </summary>
    void Start()
    {
        if (isEndless)
        {
            endlessDescriptionTemplate  = endlessDescription.text;
            endlessLockedDescriptionTemplate  = endlessLockedDescription.text;
            endlessPBWaveCountTemplate = endlessPBWaveCount.text;
            endlessPBRUCountTemplate = endlessPBRUCount.text;
            endlessPBLBCountTemplate = endlessPBLBCount.text;
            endlessRulesTemplate = endlessRules.text;
            endlessBoostDescTemplate = endlessBoostDesc.text;
            endlessMultiDescTemplate = endlessMultiDesc.text;
            endlessCSFeeTemplate = endlessCSFee.text;
            endlessCSRewardTemplate = endlessCSReward.text;
            endlessCSWavesTemplate = endlessCSWaves.text;
        }
        if (isChallenges)
        {
            challengeLockedMessageTemplate = challengeLockedMessage.text;
        } 
    }

    /// <summary>
    /// Snaps the panel straight to its folded state each time it is enabled, with no tweens. Height
    /// becomes 175 at the original Y, the first description shows, the second description and the
    /// content are hidden, and Back and Launch are hidden.
    /// </summary>
    void OnEnable()
    {
        unfoldButton.GetComponent<CanvasGroup>().alpha = 1.0f;
        modeDesc1.GetComponent<CanvasGroup>().alpha = 1.0f;
        modeDesc2.GetComponent<CanvasGroup>().alpha = 0.0f;
        mainRectTrans.GetComponent<CanvasGroup>().alpha = 1.0f;
        mainRectTrans.SetLocalScaleY(1.0f);
        mainRectTrans.localPosition = new Vector3(0.0f, mainRectPosYOriginal, 0.0f);
        mainRectTrans.sizeDelta = new Vector2(0.0f, 175.0f);
        content.GetComponent<CanvasGroup>().alpha = 0.0f;
        backButton.SetActive(false);
        launchButton.SetActive(false);
    }

    /// <summary>
    /// Runs on every panel each frame. Both calls return early when their label is unassigned, so
    /// only panels wired with the boost or nanocore labels update any text.
    /// </summary>
    void Update()
    {
        UpdateNanocoreCounts();
        UpdateEndlessBoostInfo();
    }

    /// <summary>
    /// Siblings are folded first so that their collapse runs while this panel grows to height 525
    /// at Y 0 over 0.2s. The content fades in over 0.4s after a 0.1s delay. Launch is made
    /// interactable here, and ActivateButton may turn it off again for a locked mode.
    /// </summary>
    public void UnfoldToMax()
    {
        for (int i = 0; i < otherPanels.Length; i++)
        {
            otherPanels[i].FoldToZero();
        }
        
        unfoldButton.GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f);
        modeDesc1.GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f);
        modeDesc2.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f);
        content.GetComponent<CanvasGroup>().DOFade(1.0f, 0.4f).SetDelay(0.1f);
        mainRectTrans.DOAnchorPosY(0.0f, 0.2f);
        mainRectTrans.DOSizeDelta(new Vector2(0.0f, 525.0f), 0.2f);
        backButton.SetActive(true);
        launchButton.SetActive(true);
        launchButton.GetComponent<Button>().interactable = true;

        // The cashout check runs before the mode button for the stored endlessType is activated.
        // Types other than easy, insane and hardcore, "normal" among them, fall to the NORMAL
        // button. If no button has the matching mode string, none is activated.
        if (isEndless)
        {
            CheckForEndlessCashout();
            switch (EndlessController.instance.endlessType)
            {
                case "easy":
                    for (int i = 0; i < modeButtons.Length; i++)
                    {
                        if (modeButtons[i].mode == "EASY")
                        {
                            modeButtons[i].Activate();
                        }
                    }
                    break;
                case "insane":
                    for (int i = 0; i < modeButtons.Length; i++)
                    {
                        if (modeButtons[i].mode == "INSANE")
                        {
                            modeButtons[i].Activate();
                        }
                    }
                    break;
                case "hardcore":
                    for (int i = 0; i < modeButtons.Length; i++)
                    {
                        if (modeButtons[i].mode == "HARDCORE")
                        {
                            modeButtons[i].Activate();
                        }
                    }
                    break;
                default:
                    for (int i = 0; i < modeButtons.Length; i++)
                    {
                        if (modeButtons[i].mode == "NORMAL")
                        {
                            modeButtons[i].Activate();
                        }
                    }
                    break;
            }

        }
        // The list is rebuilt from ChallengeController each time the panel opens, so completion
        // and lock indicators reflect the current progress.
        if (isChallenges)
        {
            LoadChallengeList();
        }
    }

    /// <summary>
    /// Acts only while cashedOut is false. CashOutFromDeath is called first so that the totals read
    /// next are up to date, and the screen appears only when totalRewardRU is above 0.
    /// </summary>
    void CheckForEndlessCashout()
    {
        if (EndlessController.instance.cashedOut == false)
        {
            EndlessController.instance.CashOutFromDeath();
            if (EndlessController.instance.totalRewardRU > 0)
            {
                endlessCashoutScreen.SetActive(true);
                endlessCSWaves.text = endlessCSWavesTemplate.Replace("*waves*", EndlessController.instance.completedWaves.ToString());
                // "{0:N0}" uses group separators and no decimals, so 12345 shows as "12,345" under
                // a culture that groups digits with commas.
                endlessCSReward.text = endlessCSRewardTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardRU)).Replace("*lbamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardLB));
                // The fee is stored as a fraction and shown as a percentage, so 0.25 reads "25%".
                endlessCSFee.text = endlessCSFeeTemplate.Replace("*fee*", (EndlessController.instance.deathFee * 100).ToString() + "%");
            }
        }
    }

    public void CloseEndlessCashoutPanel()
    {
        endlessCashoutScreen.GetComponent<Animator>().SetTrigger("Exit");
    }

    /// <summary>
    /// Collapses only the scale and opacity. Buttons and content alpha stay as they are, and
    /// UnfoldToSmall restores the scale to 1.
    /// </summary>
    public void FoldToZero()
    {
        mainRectTrans.DOScaleY(0.0f, 0.2f);
        mainRectTrans.GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f);
    }

    /// <summary>
    /// Clearing customLevel and saving removes the mode selection that ActivateButton or
    /// SetChallengeLevel wrote to ShipController.
    /// </summary>
    public void BackToModeList()
    {
        
        ShipController.control.customLevel = string.Empty;
        ShipController.control.Save();
        
        UnfoldToSmall();
        // UnfoldToSmall has just set this alpha to 0 with a delayed fade back to 1. Forcing it to
        // 1 here makes this panel visible at once, while the siblings still fade in after their
        // delay.
        mainRectTrans.GetComponent<CanvasGroup>().alpha = 1.0f;
        for (int i = 0; i < otherPanels.Length; i++)
        {
            otherPanels[i].UnfoldToSmall();
        }
        backButton.SetActive(false);
        launchButton.SetActive(false);
    }

    /// <summary>
    /// Alphas drop to 0 first and fade back in after 0.1s, which is as long as the content takes to
    /// fade out, so the folded header reappears once the expanded content is gone. Scale Y, Y
    /// position and height 175 undo FoldToZero and UnfoldToMax.
    /// </summary>
    public void UnfoldToSmall()
    {
        unfoldButton.GetComponent<CanvasGroup>().alpha = 0.0f;
        modeDesc1.GetComponent<CanvasGroup>().alpha = 0.0f;
        mainRectTrans.GetComponent<CanvasGroup>().alpha = 0.0f;
        unfoldButton.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetDelay(0.1f);
        modeDesc1.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetDelay(0.1f);
        modeDesc2.GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f);
        mainRectTrans.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetDelay(0.1f);
        mainRectTrans.DOScaleY(1.0f, 0.2f);
        mainRectTrans.DOAnchorPosY(mainRectPosYOriginal, 0.2f);
        mainRectTrans.DOSizeDelta(new Vector2(0.0f, 175f), 0.2f);
        content.GetComponent<CanvasGroup>().DOFade(0.0f, 0.1f);
    }

    public void DeactivateAllButtons()
    {
        for (int i = 0; i < modeButtons.Length; i++)
        {
            modeButtons[i].Deactivate();
        }
    }

    /// <summary>
    /// The panel is activated before the lookup because GetComponentInChildren without
    /// includeInactive finds nothing on an inactive object.
    /// </summary>
    public void OpenMultiplierPanel()
    {
        multiplierPanel.SetActive(true);
        multiplierPanel.GetComponentInChildren<EndlessMultiplierList>().SetGUIController(this);
    }

    /// <summary>
    /// The nanocore count is refreshed and exactly one of the boosted or not-boosted info objects
    /// is shown, before the panel itself appears.
    /// </summary>
    public void OpenBoostPanel()
    {
        UpdateNanocoreCounts();
        if (EndlessController.instance.CheckBoosted())
        {
            boostPanelNotBoostedInfo.SetActive(false);
            boostPanelBoostedInfo.SetActive(true);
        }
        else
        {
            boostPanelNotBoostedInfo.SetActive(true);
            boostPanelBoostedInfo.SetActive(false);
        }
        boostPanel.SetActive(true);
    }

    /// <summary>
    /// selection is an index into multiplierList. ActivateButton is called again with the stored
    /// endlessType in upper case ("easy" becomes "EASY") so the multiplier line is redrawn with the
    /// new choice before the state is saved.
    /// </summary>
    public void CloseMultiplierPanel(int selection)
    {
        EndlessController.instance.activeMulti = EndlessController.instance.multiplierList[selection];
        ActivateButton(EndlessController.instance.endlessType.ToUpper());
        multiplierPanel.GetComponent<Animator>().SetTrigger("Exit");
        EndlessController.instance.Save();
    }

    public void CloseBoostPanel()
    {
        boostPanel.GetComponent<Animator>().SetTrigger("Exit");
    }

    public void OpenBuyNanocoresPanel()
    {
        buyNanocoresPanel.SetActive(true);
    }

    /// <summary>
    /// The null check lets panels without a nanocore label run this from Update without error.
    /// </summary>
    public void UpdateNanocoreCounts()
    {
        if (boostPanelNanocoresCount != null)
        {
            boostPanelNanocoresCount.text = LootboxController.instance.RespawnCores.ToString();
        }
    }

    public void CloseBuyNanocoresPanel()
    {
        UpdateNanocoreCounts();
        buyNanocoresPanel.GetComponent<Animator>().SetTrigger("Exit");
    }

    /// <summary>
    /// With zero cores the buy panel opens in place of a boost. Otherwise the boost is applied, its
    /// text is refreshed at once instead of waiting for the next Update, and the panel closes.
    /// </summary>
    public void BoostEndlessViaNanocore()
    {
        if (LootboxController.instance.RespawnCores == 0)
        {
            OpenBuyNanocoresPanel();
        }
        else
        {
            EndlessController.instance.BoostEndlessViaNanocore();
            UpdateEndlessBoostInfo();
            CloseBoostPanel();
        }
    }

    /// <summary>
    /// The timer format depends on the hours left. For example, 2 hours gives "2hrs 15min
    /// remaining", and under an hour gives "15min 30s remaining". The colour is taken from the two
    /// multiplier colours.
    /// </summary>
    public void UpdateEndlessBoostInfo()
    {
        if (endlessBoostDesc == null)
        {
            return;
        }
        if (EndlessController.instance.CheckBoosted())
        {
            if (EndlessController.instance.GetBoostHoursLeft() > 0)
            {
                endlessBoostDesc.text = endlessBoostDescTemplate.Replace("*color*", ColorUtility.ToHtmlStringRGB(endlessMultiColourActive)).Replace("*booststatus*", EndlessController.instance.GetBoostHoursLeft() + "hrs " + EndlessController.instance.GetBoostMinutesLeft() + "min remaining");
            }
            else
            {
                endlessBoostDesc.text = endlessBoostDescTemplate.Replace("*color*", ColorUtility.ToHtmlStringRGB(endlessMultiColourActive)).Replace("*booststatus*", EndlessController.instance.GetBoostMinutesLeft() + "min " + EndlessController.instance.GetBoostSecondsLeft() + "s remaining");
            }
        }
        else
        {
            endlessBoostDesc.text = endlessBoostDescTemplate.Replace("*color*", ColorUtility.ToHtmlStringRGB(endlessMultiColourInactive)).Replace("*booststatus*", "INACTIVE");
        }
    }

    /// <summary>
    /// The product type string goes straight to PurchaseHandler. The panel closes right after, and
    /// Update keeps the count label current afterwards.
    /// </summary>
    public void BuyNanocore(string type)
    {
        PurchaseHandler.purchase(type);
        CloseBuyNanocoresPanel();
    }

    public void OpenLeaderboard()
    {
        if (isEndless)
        {
            // The board key follows the same mapping as UnfoldToMax, with unknown types falling
            // back to "EndlessNormal".
            switch (EndlessController.instance.endlessType)
            {
                case "easy":
                    LeaderboardPanelManager.instance.SetPanelOpen("EndlessEasy");
                    break;
                case "insane":
                    LeaderboardPanelManager.instance.SetPanelOpen("EndlessInsane");
                    break;
                case "hardcore":
                    LeaderboardPanelManager.instance.SetPanelOpen("EndlessHardcore");
                    break;
                default:
                    LeaderboardPanelManager.instance.SetPanelOpen("EndlessNormal");
                    break;
            }
        }
        else if (isChallenges)
        {
            // The challenge board key is "Challenge" followed by the tag currently stored in
            // ChallengeController.
            LeaderboardPanelManager.instance.SetPanelOpen("Challenge" + ChallengeController.instance.currentChallengeTag);
        }
    }

    /// <summary>
    /// buttLabel is expected in upper case and is stored lowercased as endlessType. This also marks
    /// the ship's custom level as "endless" and saves, before any lock check.
    /// </summary>
    public void ActivateButton(string buttLabel)
    {
        if (isEndless)
        {
            EndlessController.instance.endlessType = buttLabel.ToLower();
            ShipController.control.customLevel = "endless";
            ShipController.control.Save();
            // Launch is made interactable first, then each locked branch below turns it off again.
            launchButton.GetComponent<Button>().interactable = true;
            // Each case fills the caches from the fields for its own difficulty and starts the
            // leaderboard player-info load for it. An unrecognised label matches no case and
            // refills nothing, so the rendering below would reuse whatever the caches already
            // held.
            switch (buttLabel)
            {
                case "EASY":
                    endlessModeCache = "EASY";
                    if (EndlessController.instance.IsUnlocked("easy"))
                    {
                        endlessUnlockedInfo.SetActive(true);
                        endlessLockedInfo.SetActive(false);
                        endlessPBWavesCache = EndlessController.instance.pbEasyWaves.ToString();
                        endlessPBRUCache = string.Format("{0:N0}", EndlessController.instance.pbEasyRU);
                        endlessPBLBCache = string.Format("{0:N0}", EndlessController.instance.pbEasyLB);
                        // Fractions become percentages here, so a death fee of 0.1 reads "10%".
                        // The retry fee and reward increase are shown the same way.
                        endlessDeathFeeCache = (EndlessController.instance.easyDeathFee * 100).ToString() + "%";
                        endlessRetryFeeCache = (EndlessController.instance.easyRetryFee * 100).ToString() + "%";
                        endlessLivesCache = EndlessController.instance.GetLivesString("easy");
                        endlessRewardCache = string.Format("{0:N0}", EndlessController.instance.easyStartingRewardRU);
                        endlessRewardIncreaseCache = (EndlessController.instance.easyRewardIncreaseRU * 100).ToString() + "%";
                        endlessNanocoreCache = EndlessController.instance.easyNanocoreWaveCount.ToString();
                        LeaderboardPanelManager.instance.SetPlayerInfoAsLoading("endless");
                        LeaderboardPanelManager.instance.LoadPlayerInfoEndless("Easy");
                    }
                    else
                    {
                        launchButton.GetComponent<Button>().interactable = false;
                        endlessUnlockedInfo.SetActive(false);
                        endlessLockedInfo.SetActive(true);
                        // Locked modes show only the requirement text from LevelRequirement, and
                        // the launch button stays disabled.
                        endlessSectorReqCache = EndlessController.instance.LevelRequirement("easy");
                    }
                    break;
                case "NORMAL":
                    endlessModeCache = "NORMAL";
                    if (EndlessController.instance.IsUnlocked("normal"))
                    {
                        endlessUnlockedInfo.SetActive(true);
                        endlessLockedInfo.SetActive(false);
                        endlessPBWavesCache = EndlessController.instance.pbNormalWaves.ToString();
                        endlessPBRUCache = string.Format("{0:N0}", EndlessController.instance.pbNormalRU);
                        endlessPBLBCache = string.Format("{0:N0}", EndlessController.instance.pbNormalLB);
                        endlessDeathFeeCache = (EndlessController.instance.normalDeathFee * 100).ToString() + "%";
                        endlessRetryFeeCache = (EndlessController.instance.normalRetryFee * 100).ToString() + "%";
                        endlessLivesCache = EndlessController.instance.GetLivesString("normal");
                        endlessRewardCache = string.Format("{0:N0}", EndlessController.instance.normalStartingRewardRU);
                        endlessRewardIncreaseCache = (EndlessController.instance.normalRewardIncreaseRU * 100).ToString() + "%";
                        endlessNanocoreCache = EndlessController.instance.normalNanocoreWaveCount.ToString();
                        LeaderboardPanelManager.instance.SetPlayerInfoAsLoading("endless");
                        LeaderboardPanelManager.instance.LoadPlayerInfoEndless("Normal");
                    }
                    else
                    {
                        launchButton.GetComponent<Button>().interactable = false;
                        endlessUnlockedInfo.SetActive(false);
                        endlessLockedInfo.SetActive(true);
                        endlessSectorReqCache = EndlessController.instance.LevelRequirement("normal");
                    }
                    break;
                case "INSANE":
                    endlessModeCache = "INSANE";
                    if (EndlessController.instance.IsUnlocked("insane"))
                    {
                        endlessUnlockedInfo.SetActive(true);
                        endlessLockedInfo.SetActive(false);
                        endlessPBWavesCache = EndlessController.instance.pbInsaneWaves.ToString();
                        endlessPBRUCache = string.Format("{0:N0}", EndlessController.instance.pbInsaneRU);
                        endlessPBLBCache = string.Format("{0:N0}", EndlessController.instance.pbInsaneLB);
                        endlessDeathFeeCache = (EndlessController.instance.insaneDeathFee * 100).ToString() + "%";
                        endlessRetryFeeCache = (EndlessController.instance.insaneRetryFee * 100).ToString() + "%";
                        endlessLivesCache = EndlessController.instance.GetLivesString("insane");
                        endlessRewardCache = string.Format("{0:N0}", EndlessController.instance.insaneStartingRewardRU);
                        endlessRewardIncreaseCache = (EndlessController.instance.insaneRewardIncreaseRU * 100).ToString() + "%";
                        endlessNanocoreCache = EndlessController.instance.insaneNanocoreWaveCount.ToString();
                        LeaderboardPanelManager.instance.SetPlayerInfoAsLoading("endless");
                        LeaderboardPanelManager.instance.LoadPlayerInfoEndless("Insane");
                    }
                    else
                    {
                        launchButton.GetComponent<Button>().interactable = false;
                        endlessUnlockedInfo.SetActive(false);
                        endlessLockedInfo.SetActive(true);
                        endlessSectorReqCache = EndlessController.instance.LevelRequirement("insane");
                    }
                    break;
                case "HARDCORE":
                    endlessModeCache = "HARDCORE";
                    if (EndlessController.instance.IsUnlocked("hardcore"))
                    {
                        endlessUnlockedInfo.SetActive(true);
                        endlessLockedInfo.SetActive(false);
                        endlessPBWavesCache = EndlessController.instance.pbHardcoreWaves.ToString();
                        endlessPBRUCache = string.Format("{0:N0}", EndlessController.instance.pbHardcoreRU);
                        endlessPBLBCache = string.Format("{0:N0}", EndlessController.instance.pbHardcoreLB);
                        endlessDeathFeeCache = (EndlessController.instance.hardcoreDeathFee * 100).ToString() + "%";
                        endlessRetryFeeCache = (EndlessController.instance.hardcoreRetryFee * 100).ToString() + "%";
                        endlessLivesCache = EndlessController.instance.GetLivesString("hardcore");
                        endlessRewardCache = string.Format("{0:N0}", EndlessController.instance.hardcoreStartingRewardRU);
                        endlessRewardIncreaseCache = (EndlessController.instance.hardcoreRewardIncreaseRU * 100).ToString() + "%";
                        endlessNanocoreCache = EndlessController.instance.hardcoreNanocoreWaveCount.ToString();
                        LeaderboardPanelManager.instance.SetPlayerInfoAsLoading("endless");
                        LeaderboardPanelManager.instance.LoadPlayerInfoEndless("Hardcore");
                    }
                    else
                    {
                        launchButton.GetComponent<Button>().interactable = false;
                        endlessUnlockedInfo.SetActive(false);
                        endlessLockedInfo.SetActive(true);
                        endlessSectorReqCache = EndlessController.instance.LevelRequirement("hardcore");
                    }
                    break;
                default:
                    break;
            }

            // Which info object the switch just activated decides what is rendered. If neither is
            // active, no text changes.
            if (endlessUnlockedInfo.activeSelf)
            {
                endlessDescription.text = endlessDescriptionTemplate.Replace("*mode*", endlessModeCache);
                endlessPBWaveCount.text = endlessPBWaveCountTemplate.Replace("*waves*", endlessPBWavesCache);
                endlessPBRUCount.text = endlessPBRUCountTemplate.Replace("*ruamount*", endlessPBRUCache);
                endlessPBLBCount.text = endlessPBLBCountTemplate.Replace("*boxes*", endlessPBLBCache);
                
                // The cached count is compared as a string, so a count of "0" drops the nanocore
                // clause and *nanocoreamount* becomes empty.
                if (endlessNanocoreCache != "0")
                {
                    endlessRules.text = endlessRulesTemplate.Replace("*death fee*", endlessDeathFeeCache).Replace("*retry fee*", endlessRetryFeeCache).Replace("*lives*", endlessLivesCache).Replace("*rewardamount*", endlessRewardCache).Replace("*rewardincrease*", endlessRewardIncreaseCache).Replace("*nanocoreamount*", endlessNanocoreDescriptionTemplate.Replace("*nanowaves*",endlessNanocoreCache));
                }
                else
                {
                    endlessRules.text = endlessRulesTemplate.Replace("*death fee*", endlessDeathFeeCache).Replace("*retry fee*", endlessRetryFeeCache).Replace("*lives*", endlessLivesCache).Replace("*rewardamount*", endlessRewardCache).Replace("*rewardincrease*", endlessRewardIncreaseCache).Replace("*nanocoreamount*", string.Empty);
                }

                // A missing multiplier and one whose description is "INACTIVE" both show INACTIVE
                // in the inactive colour.
                if (EndlessController.instance.activeMulti != null && EndlessController.instance.activeMulti.description != "INACTIVE")
                {
                    endlessMultiDesc.text = endlessMultiDescTemplate.Replace("*color*", ColorUtility.ToHtmlStringRGB(endlessMultiColourActive)).Replace("*activemulti*", EndlessController.instance.activeMulti.description);
                }
                else
                {
                    endlessMultiDesc.text = endlessMultiDescTemplate.Replace("*color*", ColorUtility.ToHtmlStringRGB(endlessMultiColourInactive)).Replace("*activemulti*", "INACTIVE");
                }
                UpdateEndlessBoostInfo();
            }
            else if (endlessLockedInfo.activeSelf)
            {
                endlessLockedDescription.text = endlessLockedDescriptionTemplate.Replace("*mode*", endlessModeCache).Replace("*sectorreq*", endlessSectorReqCache);
            }
        }
    }

    /// <summary>
    /// Clears the holder and creates one item per entry in ChallengeController.challenges, passing
    /// in its tag, name, icon, per-mode completion and lock flags, and this controller.
    /// </summary>
    public void LoadChallengeList()
    {
        Debug.Log("Loading challenge list");
        foreach (Transform child in challengeListHolder)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < ChallengeController.instance.challenges.Length; i++)
        {
            challengeListItemObject = Instantiate(challengeListItemPrefab);
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetLevelCode(ChallengeController.instance.challenges[i].tag);
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetTitle(ChallengeController.instance.challenges[i].name);
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetIcon(ChallengeController.instance.challenges[i].GetIcon());
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetIndicators(ChallengeController.instance.challenges[i].GetMissionComplete(ChallengeController.ChallengeMode.Easy), ChallengeController.instance.challenges[i].GetMissionComplete(ChallengeController.ChallengeMode.Normal), ChallengeController.instance.challenges[i].GetMissionComplete(ChallengeController.ChallengeMode.Insane));
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetLockedIndicators(ChallengeController.instance.challenges[i].GetMissionLocked(ChallengeController.ChallengeMode.Easy), ChallengeController.instance.challenges[i].GetMissionLocked(ChallengeController.ChallengeMode.Normal), ChallengeController.instance.challenges[i].GetMissionLocked(ChallengeController.ChallengeMode.Insane));
            challengeListItemObject.GetComponent<ChallengeLineItem>().SetController(this.GetComponent<GameModeGUIController>());
            // SetParent keeps world placement by default, so scale, rotation and local position
            // are reset afterwards to sit the item in the holder.
            challengeListItemObject.transform.SetParent(challengeListHolder.transform);
            challengeListItemObject.transform.localScale = Vector3.one;
            challengeListItemObject.transform.localRotation = challengeListHolder.transform.localRotation;
            challengeListItemObject.transform.localPosition = new Vector3(challengeListHolder.transform.localPosition.x, challengeListHolder.transform.localPosition.y, 0.0f);
        }
        challengeLineItems = challengeListHolder.GetComponentsInChildren<ChallengeLineItem>();
        // With no current challenge the first item is activated. Otherwise the item whose Code
        // equals currentChallenge is activated, and if none matches, none is.
        if (currentChallenge == string.Empty || currentChallenge == null)
        {
            if (challengeLineItems.Length > 0)
            {
                Debug.Log("Activating #1");
                challengeLineItems[0].Activate();
            }
        }
        if (currentChallenge != string.Empty && currentChallenge != null)
        {
            if (challengeLineItems.Length > 0)
            {
                for (int i = 0; i < challengeLineItems.Length; i++)
                {
                    if (challengeLineItems[i].Code == currentChallenge)
                    {
                        challengeLineItems[i].Activate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets customLevel to "challenge" on every call, but reloads only when the tag differs from
    /// currentChallenge. The mode defaults to "Easy" only on the first pick, so the chosen mode
    /// carries over from one challenge to the next.
    /// </summary>
    public void SetChallengeLevel(string level)
    {
        ShipController.control.customLevel = "challenge";
        if (level != currentChallenge)
        {
            currentChallenge = level;
            ChallengeController.instance.currentChallengeTag = level;
            if (currentMode == string.Empty || currentMode == null)
            {
                
                currentMode = "Easy";
                ChallengeController.instance.currentMissionTag = "Easy";
            }
            LeaderboardPanelManager.instance.SetPlayerInfoAsLoading("challenge");
            LeaderboardPanelManager.instance.LoadPlayerInfoChallenge(currentChallenge);
            LoadChallenge(currentChallenge, currentMode);
        }
    }

    /// <summary>
    /// Needs challengeLineItems, which is set only by LoadChallengeList.
    /// </summary>
    public void DeactivateAllChallengeListItems()
    {
        Debug.Log("Deactivating all items, " + challengeLineItems.Length);
        for (int i = 0; i < challengeLineItems.Length; i++)
        {
            challengeLineItems[i].Deactivate();
        }
    }

    /// <summary>
    /// Stores both selections without changing the tags on ChallengeController, so callers mirror
    /// those themselves. The holder and mission are looked up from the tag and mode strings.
    /// </summary>
    public void LoadChallenge(string challenge, string mode)
    {
        currentChallenge = challenge;
        currentMode = mode;

        Debug.Log("Loading challenge: " + currentChallenge + ", " + currentMode);
        ChallengeController.ChallengeHolder holder = ChallengeController.instance.GetChallengeByTag(challenge);
        ChallengeController.ChallengeMissionHolder myMission = holder.GetMission(mode);
        challengeTitle.text = holder.name;
        challengeIcon.sprite = holder.GetIcon();
        // Descriptions and rules store line breaks as the two characters backslash and n, which
        // are turned into real newlines here.
        challengeDescription.text = holder.description.Replace("\\n", "\n");
        // An empty or null rules string hides both the header and the text. Rewards follow the
        // same pattern using hasReward.
        if (myMission.rules != string.Empty && myMission.rules != null)
        {
            challengeRulesHeader.SetActive(true);
            challengeRulesText.SetActive(true);
            challengeRules.text = myMission.rules.Replace("\\n", "\n");
        }
        else
        {
            challengeRulesHeader.SetActive(false);
            challengeRulesText.SetActive(false);
        }
        if (myMission.hasReward)
        {
            challengeRewardHeader.SetActive(true);
            challengeRewardText.SetActive(true);
            challengeReward.text = myMission.RewardReadout(false);

        }
        else
        {
            challengeRewardHeader.SetActive(false);
            challengeRewardText.SetActive(false);
        }

        // Each mode button label gets the completion snippet only when that mode's mission is
        // complete, whichever mode is currently selected.
        if (holder.GetMissionComplete(ChallengeController.ChallengeMode.Easy))
        {
            challengeEasyModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", challengeButtonCompleteSnippet).Replace("*MODE*", "Easy");
        }
        else
        {
            challengeEasyModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", string.Empty).Replace("*MODE*", "Easy");
        }
        if (holder.GetMissionComplete(ChallengeController.ChallengeMode.Normal))
        {
            challengeNormalModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", challengeButtonCompleteSnippet).Replace("*MODE*", "Normal");
        }
        else
        {
            challengeNormalModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", string.Empty).Replace("*MODE*", "Normal");
        }
        if (holder.GetMissionComplete(ChallengeController.ChallengeMode.Insane))
        {
            challengeInsaneModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", challengeButtonCompleteSnippet).Replace("*MODE*", "Insane");
        }
        else
        {
            challengeInsaneModeButton.GetComponentInChildren<TextMeshProUGUI>().text = challengeButtonTemplate.Replace("*STATUS*", string.Empty).Replace("*MODE*", "Insane");
        }

        // Only the selected mode's lock is checked. A locked mission disables the launch
        // ColouredButton, swaps the leaderboard box for the locked box and names the unlocking
        // sector.
        if (holder.GetMissionLocked(currentMode))
        {
            launchButton.GetComponent<ColouredButton>().interactable = false;
            challengeLBBox.SetActive(false);
            challengeLockedBox.SetActive(true);
            challengeLockedMessage.text = challengeLockedMessageTemplate.Replace("*sectorname*", ShipController.control.LevelName(myMission.unlockLevelTag));
        }
        else
        {
            launchButton.GetComponent<ColouredButton>().interactable = true;
            challengeLBBox.SetActive(true);
            challengeLockedBox.SetActive(false);
        }

        // The mode buttons are dimmed to match and the loadout view is rebuilt for the new
        // challenge and mode.
        ActivateChallengeModeButton(mode);
        SetLoadout();
    }

    /// <summary>
    /// Pressing the mode that is already selected does nothing. Otherwise the mode is mirrored into
    /// ChallengeController.currentMissionTag and the whole challenge view reloads.
    /// </summary>
    public void ChallengeModeButtonPress(string mode)
    {
        if (mode == currentMode)
        {
            return;
        }
        else
        {
            currentMode = mode;
            ChallengeController.instance.currentMissionTag = mode;
            ActivateChallengeModeButton(currentMode);
            LoadChallenge(currentChallenge, currentMode);
        }
    }

    /// <summary>
    /// The selected mode's button is shown at full alpha and the other two at 0.2. Matching is
    /// case-sensitive, so any other string leaves all three unchanged.
    /// </summary>
    private void ActivateChallengeModeButton(string mode)
    {
        switch (mode)
        {
            case "Easy":
                challengeEasyModeButton.GetComponent<CanvasGroup>().alpha = 1.0f;
                challengeNormalModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                challengeInsaneModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                break;
            case "Normal":
                challengeEasyModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                challengeNormalModeButton.GetComponent<CanvasGroup>().alpha = 1.0f;
                challengeInsaneModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                break;
            case "Insane":
                challengeEasyModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                challengeNormalModeButton.GetComponent<CanvasGroup>().alpha = 0.2f;
                challengeInsaneModeButton.GetComponent<CanvasGroup>().alpha = 1.0f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Empties all three loadout holders and fills them from the loadout of the current challenge
    /// and mode.
    /// </summary>
    private void SetLoadout()
    {
        
        foreach (Transform child in challengeLoadoutHardpointListHolder)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in challengeLoadoutDroneListHolder)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in challengeLoadoutSubsystemListHolder)
        {
            Destroy(child.gameObject);
        }
        

        LoadoutPack myLoadout;
        myLoadout = ChallengeController.instance.GetMissionByTag(currentChallenge, currentMode).loadout;

        // Hardpoint indices 0 to 11 go to the hardpoint list and 12 to 17 to the drone list. Later
        // ones are not shown, so 20 hardpoints give 12 hardpoints, 6 drones and 2 hidden. Icon and
        // level come from MothershipGUI's data for each weapon.
        for (int i = 0; i < myLoadout.hardpoints.Length; i++)
        {
            if (i < 12)
            {
                challengeLoadoutItemObject = Instantiate(challengeLoadoutItemPrefab);
                challengeLoadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetWeaponIconData(myLoadout.hardpoints[i].weapon).weaponIcon);
                challengeLoadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(MothershipGUI.instance.GetWeaponIconData(myLoadout.hardpoints[i].weapon).level);
                challengeLoadoutItemObject.transform.SetParent(challengeLoadoutHardpointListHolder.transform);
                challengeLoadoutItemObject.transform.localScale = Vector3.one;
                challengeLoadoutItemObject.transform.localRotation = challengeLoadoutHardpointListHolder.transform.localRotation;
                challengeLoadoutItemObject.transform.localPosition = new Vector3(challengeLoadoutHardpointListHolder.transform.localPosition.x, challengeLoadoutHardpointListHolder.transform.localPosition.y, 0.0f);
            }
            else if (i >= 12 && i < 18)
            {
                challengeLoadoutItemObject = Instantiate(challengeLoadoutItemPrefab);
                challengeLoadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetWeaponIconData(myLoadout.hardpoints[i].weapon).weaponIcon);
                challengeLoadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(MothershipGUI.instance.GetWeaponIconData(myLoadout.hardpoints[i].weapon).level);
                challengeLoadoutItemObject.transform.SetParent(challengeLoadoutDroneListHolder.transform);
                challengeLoadoutItemObject.transform.localScale = Vector3.one;
                challengeLoadoutItemObject.transform.localRotation = challengeLoadoutDroneListHolder.transform.localRotation;
                challengeLoadoutItemObject.transform.localPosition = new Vector3(challengeLoadoutDroneListHolder.transform.localPosition.x, challengeLoadoutDroneListHolder.transform.localPosition.y, 0.0f);
            }
        }

        // Every subsystem is shown. Its icon comes from MothershipGUI by type, and its level from
        // the loadout's own GetSubsystemLevel for that type.
        for (int i = 0; i < myLoadout.subsystems.Length; i++)
        {
            challengeSubsystemItemObject = Instantiate(challengeSubsystemItemPrefab);
            challengeSubsystemItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetSubSystemIconData(myLoadout.subsystems[i].subsystemtype).subSystemIcon);
            challengeSubsystemItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(myLoadout.GetSubsystemLevel(myLoadout.subsystems[i].subsystemtype));
            challengeSubsystemItemObject.transform.SetParent(challengeLoadoutSubsystemListHolder.transform);
            challengeSubsystemItemObject.transform.localScale = Vector3.one;
            challengeSubsystemItemObject.transform.localRotation = challengeLoadoutSubsystemListHolder.transform.localRotation;
            challengeSubsystemItemObject.transform.localPosition = new Vector3(challengeLoadoutSubsystemListHolder.transform.localPosition.x, challengeLoadoutSubsystemListHolder.transform.localPosition.y, 0.0f);
        }
    }
}
