/*
 * Drives the lootbox screen. Show records whether the screen came from the main menu and the
 * current point total, then calls UpdateScreen to fill the counters, the progress slider, the
 * open-box button and the active bonus list. Update keeps the rewarded-video button and those same
 * widgets in step every frame. The openedPanel field tracks which popup is in front, so ClosePanel
 * knows how to dismiss it: closing the open-box popup leads straight into the opened-box result
 * popup, and closing that result refreshes the screen. openBoxButtonComponent is assigned only in
 * UpdateScreen, and Update reads it.
 */
using System;
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUI : MonoBehaviour
{

    

    private void Start()
    {

    }

    public void Show(bool mainMenu)
    {
        // Decides whether UpdateScreen also refreshes the main menu's lootbox display.
        isMainMenu = mainMenu;
        // Seeding the stored total with the current value means Update's change check stays idle
        // until the point total actually moves.
        previousLootboxPointValue = LootboxController.instance.LootboxPoints();
        UpdateScreen();
        // The content is filled before the panel and its background are switched on.
        primaryPanel.SetActive(true);
        mainBG.SetActive(true);
    }

    public void UpdateScreen()
    {
        availableText.text = LootboxController.instance.LootboxesAvailable().ToString();
        openedText.text = LootboxController.instance.LootboxesOpened().ToString();
        progressPointText.text = LootboxController.instance.LootboxPoints().ToString() + " / " + LootboxController.instance.PointsRequiredForLootbox().ToString();
        // Progress fraction for the slider, for example 30 points of 120 required gives 0.25.
        // Float division by a zero requirement gives Infinity, or NaN when the points are also
        // zero, rather than throwing.
        float data = ((float) LootboxController.instance.LootboxPoints()) / ((float) LootboxController.instance.PointsRequiredForLootbox()); 

        progressValue.value = data;

        // This is the only place the Button is cached, and Update's interactable checks depend on
        // it.
        openBoxButtonComponent = openBoxButton.GetComponent<Button>();

        var topCategories = LootboxController.instance.TopTwoCategories();
        
        LootboxCategory[] katList = new LootboxCategory[topCategories.Keys.Count];
        topCategories.Keys.CopyTo(katList, 0);

        // When every bonus is full, the label is shown and the open button is hidden whatever
        // boxes are available. Otherwise the button is visible and is interactable only when a box
        // can be opened. Each SetActive call is guarded so it runs only when the state actually
        // changes.
        if (LootboxController.instance.BonusesFull())
        {
            // Show the No More Bonuses label
            if (!noBonusesLeftMessage.activeInHierarchy)
            {
                noBonusesLeftMessage.SetActive(true);
            }


            // Hide the 'open box' button
            if (openBoxButton.activeInHierarchy)
            {
                openBoxButton.SetActive(false);
            }
        }
        else
        {
            if (noBonusesLeftMessage.activeInHierarchy)
            {
                noBonusesLeftMessage.SetActive(false);
            }

            if (!openBoxButton.activeInHierarchy)
            {
                openBoxButton.SetActive(true);
            }

            // The two pulse particle systems follow the button: they play while it is interactable
            // and stop when it is not.
            if (LootboxController.instance.LootboxAvailableToOpen())
            {
                openBoxButtonComponent.interactable = true;
                // play 'pulse' particle system
                if (openBoxParticleSystemOne != null && (!openBoxParticleSystemOne.isPlaying))
                {
                    openBoxParticleSystemOne.Play();
                }

                if (openBoxParticleSystemTwo != null && (!openBoxParticleSystemTwo.isPlaying))
                {
                    openBoxParticleSystemTwo.Play();
                }
            }
            else
            {
                openBoxButtonComponent.interactable = false;
                // stop 'pulse' particle system
                if (openBoxParticleSystemOne != null && (openBoxParticleSystemOne.isPlaying))
                {
                    openBoxParticleSystemOne.Stop();
                }

                if (openBoxParticleSystemTwo != null && (openBoxParticleSystemTwo.isPlaying))
                {
                    openBoxParticleSystemTwo.Stop();
                }
            }
        }

        // The bonus list is rebuilt from scratch on every refresh.
        LoadActiveBonusPanel();
        if (isMainMenu)
        {
            // Scene search for the main menu GUI, done only when the screen was opened from the
            // main menu.
            FindObjectOfType<MainMenuGui>().UpdateLootbox();
        }
        
    }

    /// <summary>
    /// Empties the bonus viewport and repopulates it. Each bonus in
    /// ShipController.control.lootboxBonusValues with a positive score gets one panel, in array
    /// order, and the text prefab is always appended last.
    /// </summary>
    private void LoadActiveBonusPanel()
    {
        // Children are gathered into a list first, so the transform hierarchy is not walked while
        // its children are being destroyed. Unity's Destroy takes effect at the end of the frame.
        List<GameObject> xs = new List<GameObject>();
        foreach (Transform child in bonusContentViewport.transform)
        {
            xs.Add(child.gameObject);
        }
        xs.ForEach(child => Destroy(child));

        GameObject newObject;

        for (var i = 0; i < ShipController.control.lootboxBonusValues.Length; i++)
        {
            LootboxBonus bonus = ShipController.control.lootboxBonusValues[i];
            float value = LootboxController.instance.GetBonusScore(bonus.bonusType);
            // Bonuses scoring zero or less get no row.
            if (value > 0)
            {
                newObject = Instantiate(bonusObjectPrefab);
                LootboxActiveBonusPanel panel = newObject.GetComponent<LootboxActiveBonusPanel>();
                newObject.transform.SetParent(bonusContentViewport.transform);
                panel.title.text = bonus.name;
                // The score is a fraction shown as a rounded whole percent, for example 0.15
                // becomes "+15%".
                panel.percentage.text = "+" + (value * 100f).ToString("0") + "%";
                // SetParent without worldPositionStays = false keeps world values, so local scale
                // and position are reset for the layout group.
                panel.transform.localScale = Vector3.one;
                panel.transform.localPosition = Vector3.zero;
            }
        }

        // The trailing text row is added even when no bonus row was created.
        newObject = Instantiate(bonusTextPrefab);
        newObject.transform.SetParent(bonusContentViewport.transform);
        newObject.transform.localScale = Vector3.one;
        newObject.transform.localPosition = Vector3.zero;
        VerticalLayoutGroup layout = bonusContentViewport.GetComponent<VerticalLayoutGroup>();
        // The VerticalLayoutGroup on the viewport recomputes its vertical sizes now that it has
        // new children.
        layout.CalculateLayoutInputVertical();
    }

    /// <summary>
    /// Both branches fire the "Exit" trigger and hide the main background. primaryPanel itself is
    /// not deactivated here.
    /// </summary>
    public void Close()
    {
        if (isMainMenu)
        {
            primaryPanel.GetComponent<Animator>().SetTrigger("Exit");
            mainBG.SetActive(false); 
        }
        else
        {
            primaryPanel.GetComponent<Animator>().SetTrigger("Exit");
            mainBG.SetActive(false);
        }
    }

    public void WatchRewardVideo()
    {
        // Only requests the ad; this class grants no points itself.
        AdHandler.ads.ShowRewardedVideoAd();
    }

    /// <summary>
    /// State values for openedPanel. Nothing means no popup is being tracked.
    /// </summary>
    enum LootboxPanel { Nothing, ConfirmBuy, OpenedBox , OpenBox, Objectives}


    public void OpenLootBoxActivatePanel()
    {
        // First runs the close logic for whatever popup is currently tracked.
        ClosePanel(false);
        popupOpenBG.SetActive(true);
        openBoxPanel.SetActive(true);
        confirmBuyPanel.GetComponent<Animator>().SetTrigger("Entry");
        // With OpenBox set, the next ClosePanel(false) moves on to the result popup.
        openedPanel = LootboxPanel.OpenBox;
    }

    public void OpenLootboxOpenedPanel()
    {
        // The panel is activated before Load and the "Entry" trigger. popupOpenBG is left on from
        // the open-box step.
        openedBoxPanel.SetActive(true);
        openedBoxPanel.GetComponent<LootboxGUIPopupOpenedBox>().Load();
        openedBoxPanel.GetComponent<Animator>().SetTrigger("Entry");
        openedPanel = LootboxPanel.OpenedBox;
    }

    /// <summary>
    /// Reached when LootboxController refuses to open a box; the open-box popup has already
    /// disabled itself.
    /// </summary>
    public void OpenLootboxFailed()
    {
        popupOpenBG.SetActive(false);
        openedPanel = LootboxPanel.Nothing;
    }

    public void OpenBuyConfirm(string SKU)
    {
        PurchaseData data = PurchaseHandler.instance.GetPurchaseDataByID(SKU);
        // An unknown SKU yields null data, and then nothing opens.
        if (data != null)
        {
            openedPanel = LootboxPanel.ConfirmBuy;
            confirmBuyPanel.SetActive(true);
            // FindObjectOfType finds only active objects, which is why the panel is activated on
            // the line before this search.
            FindObjectOfType<LootboxGUIConfirmBuyBox>().Load(data.ID);
            popupOpenBG.SetActive(true);
        }
    }

    public void OpenObjectiveStatsPanel()
    {
        objectiveStatsPanel.SetActive(true);
        openedBoxPanel.GetComponent<Animator>().SetTrigger("Entry");
        openedPanel = LootboxPanel.Objectives;
    }

    /// <summary>
    /// With resetToMain the popups are deactivated outright, without animations, and the state is
    /// cleared. Otherwise the action depends on openedPanel, and Nothing does nothing.
    /// </summary>
    public void ClosePanel(bool resetToMain)
    {
        Debug.Log("Closing a panel");
        if (!resetToMain)
        {
            bool deactivatePopupBG = false;
            switch (openedPanel)
            {
                // Leaves openedPanel and the popup background unchanged.
                case LootboxPanel.ConfirmBuy:
                    confirmBuyPanel.GetComponent<Animator>().SetTrigger("Exit");
                    break;
                case LootboxPanel.OpenedBox:
                    openedBoxPanel.GetComponent<Animator>().SetTrigger("Exit");
                    // The state is cleared before UpdateScreen, and the background is hidden after
                    // the switch.
                    openedPanel = LootboxPanel.Nothing;
                    UpdateScreen();
                    deactivatePopupBG = true;
                    break;
                case LootboxPanel.OpenBox:
                    // Hides the box popup and opens the result popup, which sets the state to
                    // OpenedBox. The background stays on for the result.
                    openBoxPanel.GetComponent<LootboxGUIPopupOpenBox>().disableMe();
                    OpenLootboxOpenedPanel();
                    break;
                case LootboxPanel.Objectives:
                    objectiveStatsPanel.GetComponent<Animator>().SetTrigger("Exit");
                    openedPanel = LootboxPanel.Nothing;
                    Debug.Log("Closing stats panel");
                    break;
            }
            if (deactivatePopupBG)
            {
                popupOpenBG.SetActive(false);
            }
        }
        else
        {
            popupOpenBG.SetActive(false);
            openedPanel = LootboxPanel.Nothing;
            purchasePanel.SetActive(false);
            purchaseConfirmedPanel.SetActive(false);
            purchaseFailedPanel.SetActive(false);
            openedBoxPanel.SetActive(false);
            confirmBuyPanel.SetActive(false);
            openBoxPanel.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Ready ad: the button is enabled once, and the texts are set only on that transition.
        // Replace turns a literal backslash-n typed into the string field into a real line break.
        if (AdHandler.ads.RewardedAdReady())
        {
            if (!watchVideoButton.interactable)
            {
                watchVideoButton.interactable = true;
                watchVideoAvailableText.SetText(lootboxVideoAvailable.Replace("\\n", "\n"));
                // "<points>" in the template is replaced with the bonus points awarded for a
                // video.
                watchVideoPointText.text = lootboxrewardPointsText.Replace("<points>",
                    LootboxController.instance.LootboxBonusPoints().ToString());
            }

        }
        else if(watchVideoButton.interactable && AdHandler.ads.TimeUntilVideoReady() == 0)
        {
            watchVideoButton.interactable = false;
            watchVideoAvailableText.SetText(lootboxVideoUnavailable.Replace("\\n", "\n"));
            watchVideoPointText.text = lootboxrewardPointsTextUnavailable;
        }else if (AdHandler.ads.TimeUntilVideoReady() != 0)
        {
            watchVideoButton.interactable = false;
            watchVideoAvailableText.SetText(lootboxVideoUnavailable.Replace("\\n", "\n"));
            if (AdHandler.ads.TimeUntilVideoReady() > 0)
            {
                // Drops the last character of the unavailable text and appends the seconds, so
                // "Unavailable." with 12 becomes "Unavailable 12s". The text must be non-empty,
                // because Substring(0, -1) throws.
                watchVideoPointText.text = lootboxrewardPointsTextUnavailable.Substring(0, lootboxrewardPointsTextUnavailable.Length-1) + " "+ AdHandler.ads.TimeUntilVideoReady()+"s";
            }
            else
            {
                watchVideoPointText.text = lootboxrewardPointsTextUnavailable;
            }
        }
        else if (!watchVideoButton.interactable)
        {
            watchVideoAvailableText.SetText(lootboxVideoUnavailable.Replace("\\n", "\n"));
            watchVideoPointText.text = lootboxrewardPointsTextUnavailable;
            if (AdHandler.ads.AdError)
            {
                switch (AdHandler.ads.AdLoadError)
                {
                    case "too many ads":
                        watchVideoPointText.text = loadAdErrorTooManyAds;
                        break;
                    case "no network":
                        watchVideoPointText.text = loadAdErrorNoNetwork;
                        break;
                    // "error" and any unrecognised value share the generic message.
                    case "error":
                    default:
                        watchVideoPointText.text = loadAdErrorGeneric;
                        break;
                }
            }
        }

        // A change in point total refreshes the counters and slider only. It does not rebuild the
        // bonus list or notify the main menu.
        if (previousLootboxPointValue != LootboxController.instance.LootboxPoints()) 
        {
            availableText.text = LootboxController.instance.LootboxesAvailable().ToString();
            openedText.text = LootboxController.instance.LootboxesOpened().ToString();
            progressPointText.text = LootboxController.instance.LootboxPoints().ToString() + " / " +
                                     LootboxController.instance.PointsRequiredForLootbox().ToString();
            float data = ((float) LootboxController.instance.LootboxPoints()) / ((float) LootboxController.instance.PointsRequiredForLootbox());

            progressValue.value = data;
            previousLootboxPointValue = LootboxController.instance.LootboxPoints();
            
        }
        

        // Here the open button is visible only when a box can be opened. This overrides
        // UpdateScreen's choice on the next frame, and noBoxIcon stands in whenever no box is
        // available.
        if (LootboxController.instance.BonusesFull())
        {
            
                // Show the No More Bonuses label
                if (!noBonusesLeftMessage.activeInHierarchy)
                {
                    noBonusesLeftMessage.SetActive(true);
                }


                if (noBoxIcon.activeInHierarchy)
                {
                    noBoxIcon.SetActive(false);
                }

           
        }
        else
        {
            if (noBonusesLeftMessage.activeInHierarchy)
            {
                noBonusesLeftMessage.SetActive(false);
            }

            if (LootboxController.instance.LootboxAvailableToOpen())
            {
                if (!openBoxButton.activeInHierarchy)
                {
                    openBoxButton.SetActive(true);
                }

                if (noBoxIcon.activeInHierarchy)
                {
                    noBoxIcon.SetActive(false);
                }
                
            }
            else
            {
                if (openBoxButton.activeInHierarchy)
                {
                    openBoxButton.SetActive(false);
                }
                if (!noBoxIcon.activeInHierarchy)
                {
                    noBoxIcon.SetActive(true);
                }
            }


            // The interactable state and the particles are switched only on a transition.
            if (LootboxController.instance.LootboxAvailableToOpen())
            {
                if (!openBoxButtonComponent.interactable)
                {
                    if (!openBoxParticleSystemOne.isPlaying)
                    {
                        openBoxParticleSystemOne.Play();
                    }

                    if (openBoxParticleSystemTwo != null && (!openBoxParticleSystemTwo.isPlaying))
                    {
                        openBoxParticleSystemTwo.Play();
                    }

                    openBoxButtonComponent.interactable = true;
                }
                // play 'pulse' particle system
            }
            else
            {
                if (openBoxButtonComponent.interactable)
                {
                    openBoxButtonComponent.interactable = false;
                    if (openBoxParticleSystemOne.isPlaying)
                    {
                        openBoxParticleSystemOne.Stop();
                    }

                    if (openBoxParticleSystemTwo != null && (openBoxParticleSystemTwo.isPlaying))
                    {
                        openBoxParticleSystemTwo.Stop();
                    }
                }
                // stop 'pulse' particle system
            }
        }
    }

    /// <summary>
    /// Sets the slider straight to value, with no interpolation over time.
    /// </summary>
    private void LerpLootboxPoints(float value)
    {
        progressValue.value = value;
    }

    /// <summary>
    /// Its children are wiped and rebuilt by LoadActiveBonusPanel, and it must carry a
    /// VerticalLayoutGroup.
    /// </summary>
    public GameObject bonusContentViewport;
    public GameObject bonusObjectPrefab;
    /// <summary>
    /// Appended after all bonus rows.
    /// </summary>
    public GameObject bonusTextPrefab;
    [Header("Panel")]
    public GameObject mainBG;
    public GameObject popupOpenBG;
    public GameObject primaryPanel;
    public GameObject confirmBuyPanel;
    public GameObject purchasePanel;
    public GameObject objectiveStatsPanel;
    public GameObject openedBoxPanel;
    public GameObject openBoxPanel;
    public GameObject purchaseConfirmedPanel;
    public GameObject purchaseFailedPanel;
    public GameObject openBoxButton;
    private Button openBoxButtonComponent = null;
    public GameObject noBoxIcon;
    public ParticleSystem openBoxParticleSystemOne;
    public ParticleSystem openBoxParticleSystemTwo;
    public Slider sliderOneValue;
    public TextMeshProUGUI sliderOneText;
    public TextMeshProUGUI sliderOnePointGainText;
    public Slider sliderTwoValue;
    public TextMeshProUGUI sliderTwoText;
    public TextMeshProUGUI sliderTwoPointGainText;
    public ParticleSystem overallProgressParticleSystem;
    public Button watchVideoButton;
    public TextMeshProUGUI watchVideoAvailableText;
    public TextMeshProUGUI watchVideoPointText;
    /// <summary>
    /// May contain a literal backslash-n that Update turns into a line break.
    /// </summary>
    public string lootboxVideoAvailable;
    public string lootboxVideoUnavailable;
    /// <summary>
    /// A "&lt;points&gt;" placeholder in this text is filled with the bonus points awarded for a
    /// video.
    /// </summary>
    public string lootboxrewardPointsText = " Points";
    /// <summary>
    /// Its last character is dropped when a countdown is appended.
    /// </summary>
    public string lootboxrewardPointsTextUnavailable;
    public string loadAdErrorTooManyAds;
    public string loadAdErrorNoNetwork;
    public string loadAdErrorGeneric;
    public Slider progressValue;
    public TextMeshProUGUI progressPointText;
    public GameObject progressParticleSystem;
    public TextMeshProUGUI availableText;
    public TextMeshProUGUI openedText;
    
    public GameObject noBonusesLeftMessage;
    /// <summary>
    /// Defaults to Nothing, the enum's zero value.
    /// </summary>
    private LootboxGUI.LootboxPanel openedPanel;

    public string openPanelTrigger;
    public string closePanelTrigger;

    private bool isMainMenu = false;
    /// <summary>
    /// Last point total shown, compared on every frame to detect changes.
    /// </summary>
    private float previousLootboxPointValue;
    private Vector3 particleSystemOriginalScale;
}
