/*
 * Shows notification popups by activating their linked GameObjects and filling labels from text
 * templates captured in Start. Each call substitutes into the untouched template. Update polls the
 * ad handler at intervals and raises the boost popup once a rewarded ad is ready. Warnings are
 * counted, so the notice exits only when the count returns to zero.
 */
using UnityEngine;
using TMPro;

public class LootboxAwardGUIEnabler : MonoBehaviour
{
    // Unity inspector links
    [Header("Notification GOs")]
    public GameObject lootboxAwardGUI;
    public GameObject nanocoreAwardGUI;
    public GameObject championsGUI;
    public GameObject huntersGUI;
    public GameObject objectiveMet;
    public GameObject boostReady;
    public GameObject warningNotice;
    public GameObject cosmeticAcquired;
    /// <summary>
    /// Cached from warningNotice in Start, because RemoveWarning fires its Exit trigger and needs
    /// it before the first removal.
    /// </summary>
    private Animator warningNoticeAnimation;

    
    // Put text templates here using <tags> so we can replace it to progress status/doesn't update it anymore
    [Header("Notification Text links")]
    public TextMeshProUGUI statisticText;
    public TextMeshProUGUI pointsEarnedText;
    public TextMeshProUGUI boostPointsText;
    [Header("Thingybobbers")]
    public string defaultStatisticText;
    public string defaultPointsEarnedText;
    public string defaultBoostPointsText;

    [Header("Cosmetic Acquired links")]
    public TextMeshProUGUI cosmeticText;
    public string defaultCosmeticTextString;


    /// <summary>
    /// Frame counter for the ad poll: it climbs from 0 to 101 and then resets, so the check runs
    /// once every 102 frames.
    /// </summary>
    private int checker;
    /// <summary>
    /// Number of ReportWarning calls not yet matched by RemoveWarning.
    /// </summary>
    private int warningCount;

    /// <summary>
    /// Copies each assigned label's starting text into its template field so the placeholder tags
    /// survive later substitutions; unassigned labels leave the inspector's template string as it
    /// is.
    /// </summary>
    void Start()
    {
        if(statisticText != null)
            defaultStatisticText = statisticText.text;

        if (pointsEarnedText != null)
            defaultPointsEarnedText = pointsEarnedText.text;

        if (boostPointsText != null)
            defaultBoostPointsText = boostPointsText.text;

        if (warningNotice != null)
            warningNoticeAnimation = warningNotice.GetComponent<Animator>();

        if(cosmeticText != null)
            defaultCosmeticTextString = cosmeticText.text;

    }

    void Update()
    {
        // check if rewarded ads are avaialble
        if(checker > 100)
        {
            checker = 0;
            if(!AdHandler.ads.rewardedAdNotified && !AdHandler.ads.AdError)                      // we don't want to notify again
                if (AdHandler.ads.RewardedAdReady())                     // see if we can notify, else do nothing
                {
                    Debug.Log("Boost ready, notifying..");
                    BoostReady(LootboxController.instance.LootboxBonusPoints());                                                        // Notify that we can get a boost
                    AdHandler.ads.rewardedAdNotified = true;    // set flag
                }
        }
        else
            checker++;
    }

    public void AwardNanocore()
    {
        nanocoreAwardGUI.SetActive(true);
    }

    public void Awarded()
    {
        lootboxAwardGUI.SetActive(true);

    }

    public void Champions()
    {
        championsGUI.SetActive(true);

    }

    public void Hunters()
    {
        huntersGUI.SetActive(true);

    }

    public void Objective(string objective, int points)
    {
        objectiveMet.SetActive(true);

        // Substitution always starts from the cached template rather than the label's current
        // text, so repeated calls replace the tag afresh.
        statisticText.text = defaultStatisticText.Replace("<statistic>", objective);
        pointsEarnedText.text = defaultPointsEarnedText.Replace("<points>",points.ToString());

    }

    public void BoostReady(int points)
    {
        boostReady.SetActive(true);

        boostPointsText.text = defaultBoostPointsText.Replace("<points>", points.ToString());
    }

    public void ReportWarning()
    {
        warningCount++;

        if (!warningNotice.activeSelf)
        {
            warningNotice.SetActive(true);
        }
    }

    public void RemoveWarning()
    {
        warningCount--;

        // Exit fires only when the count lands exactly on zero, so each RemoveWarning must pair
        // with an earlier ReportWarning.
        if (warningCount == 0)
            warningNoticeAnimation.SetTrigger("Exit");

    }

    public void CosmeticAquired(string type, string cosmeticname)
    {
        cosmeticAcquired.SetActive(true);

        // Both placeholders are swapped in one chain, e.g. type "Skin" and name "Nova" turn "New
        // *type*: *name*" into "New Skin: Nova".
        cosmeticText.text = defaultCosmeticTextString.Replace("*type*", type).Replace("*name*", cosmeticname);
    }

}
