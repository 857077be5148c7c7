/*
 * Drives the challenge screens: the briefing with mission text and loadout icons, in-game
 * messages, the timer popup and the result popup. Start caches the label texts as templates and,
 * when a challenge is running, disables the pause menu and fills the briefing. StartChallenge and
 * RetryChallenge turn pausing back on, and FinishedChallenge turns it off again. Labels are filled
 * by replacing placeholders such as {[SCORE]} in the cached templates, so the scene text must
 * contain them. Data comes from ChallengeController's current challenge and mission, and weapon
 * and subsystem icons come from MothershipGUI.
 */
using Assets.Scripts.Helper;
using BayatGames.SaveGameFree;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeModeGUI : MonoBehaviour {
    public GameObject challengeModeGUI;

    public GameObject challengeCompleteMessage;
    public Image challengeCompleteIcon;

    public GameObject waveIncomingMessage;
    public GameObject checkpointReachedMessage;

    [Header("Timer popup")]
    public GameObject timerPopupMessage;
    public TextMeshProUGUI timerPopupReadout;

    [Header("Challenge start popup")]
    public TextMeshProUGUI challengeName;
    public TextMeshProUGUI challengeDescription;

    public Image missionIcon;
    public TextMeshProUGUI missionType;
    /// <summary>
    /// Holds the label's original text with its placeholder, so each fill starts from the template
    /// and not from the last output.
    /// </summary>
    string missionTypeTemplate;
    public TextMeshProUGUI missionScore;
    string missionScoreTemplate;
    public TextMeshProUGUI missionRules;
    public TextMeshProUGUI missionReward;
    public TextMeshProUGUI missionAttempts;
    string missionAttemptsTemplate;
    public TextMeshProUGUI missionStatus;
    string missionStatusTemplate;

    public GameObject loadoutItemPrefab;
    GameObject loadoutItemObject;
    public RectTransform missionLoadoutHardpointHolder;
    public RectTransform missionLoadoutDroneHolder;
    public RectTransform missionLoadoutSubsystemHolder;

    public GameObject loader;
    public GameObject launchChallengeButton;

    [Header("Challenge complete popup")]
    public GameObject challengeCompletePopup;

    public TextMeshProUGUI challengePopupTitle;

    public TextMeshProUGUI challengePopupScore;
    public TextMeshProUGUI challengePopupPBScore;
    public TextMeshProUGUI challengeReward;

    public TextMeshProUGUI challengeTitle;
    public GameObject challengeStatItemPrefab;
    GameObject challengeStatItemObject;
    public RectTransform challengeStatHolder;

    public GameObject challengeAttemptsBlock;
    public TextMeshProUGUI challengeAttemptsText;
    public TextMeshProUGUI challengeStatusText;

    public GameObject hintBlock;
    public TextMeshProUGUI hintText;
    string hintTextTemplate;

    public GameObject exitButton;
    public GameObject rewardButton;
    public GameObject retryButton;

    public GameObject statsPart;
    public GameObject scorePart;
    public GameObject rewardBlock;

    /// <summary>
    /// Assigned only in Start when a challenge is running; StartChallenge, FinishedChallenge and
    /// RetryChallenge use it without a null check.
    /// </summary>
    PauseMenu pause;

    [Header("Challenge Complete Strings")]
    public string challengeCompleteString = "CHALLENGE COMPLETE";
    public string challengeFailureString = "CHALLENGE FAILED - YOU SUCK";

    // Start is called before the first frame update
    void Start() {
        // Templates must be read before any method writes into these labels, which is why this
        // runs ahead of LoadChallengeDetails.
        missionTypeTemplate = missionType.text;
        missionScoreTemplate = missionScore.text;
        missionAttemptsTemplate = missionAttempts.text;
        missionStatusTemplate = missionStatus.text;
        hintTextTemplate = hintText.text;
        if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge) {
            pause = FindObjectOfType<PauseMenu>();
            // Pausing stays off during the briefing and is turned back on in StartChallenge or
            // RetryChallenge.
            pause.enabled = false;
            LoadChallengeDetails();
            DisableLaunch();
            EnableLoader();
        }
    }

    public void StartLoadingScenario() {
        ChallengeController.instance.InitiateScenario();
    }

    public void EnableLaunch() {
        DisableLoader();
        launchChallengeButton.SetActive(true);
    }

    public void DisableLaunch() {
        launchChallengeButton.SetActive(false);
    }

    public void EnableLoader() {
        loader.SetActive(true);
    }

    public void DisableLoader() {
        loader.SetActive(false);
    }

    public void LoadChallengeDetails() {
        ChallengeController control = ChallengeController.instance;
        ChallengeController.ChallengeHolder challenge = ChallengeController.instance.GetCurrentChallenge();
        ChallengeController.ChallengeMissionHolder mission = ChallengeController.instance.GetCurrentMission();
        challengeName.text = challenge.name;
        challengeDescription.text = challenge.description;
        missionIcon.sprite = challenge.GetIcon();

        // Chained Replace calls fill both placeholders; if the scene template lacks one of them,
        // that part of the text is left unchanged.
        missionType.text = missionTypeTemplate.Replace("{[TYPE]}", challenge.challengeType.ToString()).Replace("{[MODE]}", mission.tag);
        missionScore.text = missionScoreTemplate.Replace("{[SCORE]}", StarText.NiceFloat(mission.scoreAchieved));
        // Turns the two-character sequence backslash-n stored in the rules into real line breaks.
        missionRules.text = mission.rules.Replace("\\n", "\n");
        missionReward.text = mission.RewardReadout(false);
        // Shows the attempt about to be made: with 2 recorded attempts, the label reads 3, as
        // formatted by NiceFloat.
        missionAttempts.text = missionAttemptsTemplate.Replace("{[AMOUNT]}", StarText.NiceFloat(mission.attempts + 1));
        missionStatus.text = missionStatusTemplate.Replace("{[STATUS]}", mission.Status());

        // Clean out the loadout
        foreach (Transform t in missionLoadoutHardpointHolder) {
            // Destroy takes effect at the end of the frame, so old icons remain children of the
            // holders until then.
            Destroy(t.gameObject);
        }
        foreach (Transform t in missionLoadoutDroneHolder) {
            Destroy(t.gameObject);
        }
        foreach (Transform t in missionLoadoutSubsystemHolder) {
            Destroy(t.gameObject);
        }

        // Hardpoints are split by index: 0 to 11 fill the hardpoint row, 12 to 17 fill the drone
        // row, and any beyond 17 are not shown. With 15 hardpoints, 12 icons go to the first row
        // and 3 to the second.
        LoadoutPack loadout = mission.loadout;
        for (int i = 0; i < loadout.hardpoints.Length && i < 12; i++) {

            loadoutItemObject = Instantiate(loadoutItemPrefab, missionLoadoutHardpointHolder);
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetWeaponIconData(loadout.hardpoints[i].weapon).weaponIcon);
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(MothershipGUI.instance.GetWeaponIconData(loadout.hardpoints[i].weapon).level);
            loadoutItemObject.transform.localScale = Vector3.one;
            loadoutItemObject.transform.localRotation = missionLoadoutHardpointHolder.transform.localRotation;
            // Scale and rotation are reset after parenting, and the icon is placed at the holder's
            // own local x and y with z at zero; the same placement is used for every row.
            loadoutItemObject.transform.localPosition = new Vector3(missionLoadoutHardpointHolder.transform.localPosition.x, missionLoadoutHardpointHolder.transform.localPosition.y, 0f);
        }

        for (int i = 12; i < loadout.hardpoints.Length && i < 18; i++) {

            loadoutItemObject = Instantiate(loadoutItemPrefab, missionLoadoutDroneHolder);
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetWeaponIconData(loadout.hardpoints[i].weapon).weaponIcon);
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(MothershipGUI.instance.GetWeaponIconData(loadout.hardpoints[i].weapon).level);
            loadoutItemObject.transform.localScale = Vector3.one;
            loadoutItemObject.transform.localRotation = missionLoadoutDroneHolder.transform.localRotation;
            loadoutItemObject.transform.localPosition = new Vector3(missionLoadoutDroneHolder.transform.localPosition.x, missionLoadoutDroneHolder.transform.localPosition.y, 0f);
        }

        for (int i = 0; i < loadout.subsystems.Length; i++) {

            loadoutItemObject = Instantiate(loadoutItemPrefab, missionLoadoutSubsystemHolder);
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetIcon(MothershipGUI.instance.GetSubSystemIconData(loadout.subsystems[i].subsystemtype).subSystemIcon);
            // Subsystem levels come from the loadout itself, not from the icon data as weapon
            // levels do.
            loadoutItemObject.GetComponent<ChallengeGUILoadoutItem>().SetLevel(loadout.GetSubsystemLevel(loadout.subsystems[i].subsystemtype));
            loadoutItemObject.transform.localScale = Vector3.one;
            loadoutItemObject.transform.localRotation = missionLoadoutSubsystemHolder.transform.localRotation;
            loadoutItemObject.transform.localPosition = new Vector3(missionLoadoutSubsystemHolder.transform.localPosition.x, missionLoadoutSubsystemHolder.transform.localPosition.y, 0f);
        }
    }

    public void SetIncomingWaveMessage() {
        waveIncomingMessage.SetActive(true);
    }

    public void SetCheckpointReachedMessage() {
        checkpointReachedMessage.SetActive(true);
    }

    public void StartChallenge() {
        // Fires the Exit trigger, so the briefing panel must carry an Animator with that trigger.
        challengeModeGUI.GetComponent<Animator>().SetTrigger("Exit");
        pause.enabled = true;
        pause.ResumeQuietly();
        DisableLoader();
    }

    public void FinishedChallenge(bool successful) {
        // Pausing is blocked while the result is shown; RetryChallenge turns it back on.
        pause.enabled = false;
        ChallengeController.ChallengeHolder challenge = ChallengeController.instance.GetCurrentChallenge();
        ChallengeController.ChallengeMissionHolder mission = ChallengeController.instance.GetCurrentMission();

        // These three are reset on every call because the failure path can hide scorePart and show
        // hintBlock.
        scorePart.SetActive(true);
        statsPart.SetActive(true);
        hintBlock.SetActive(false);

        challengeTitle.text = '\"' + challenge.name + "\" - " + mission.tag;
        foreach (Transform t in challengeStatHolder) {
            Destroy(t.gameObject);
        }

        for (int i = 0; i < challenge.stats.Length; i++) {
            challengeStatItemObject = Instantiate(challengeStatItemPrefab, challengeStatHolder);
            challengeStatItemObject.GetComponent<ChallengeStatItem>().SetLabel(ChallengeController.instance.GetStat(challenge.stats[i]).label);
            // Each stat's valueTemplate gets {[VAL]} from mission.GetStat with index 1 and
            // {[VAL2]} with index 2, so a template such as {[VAL]}/{[VAL2]} shows both parts.
            challengeStatItemObject.GetComponent<ChallengeStatItem>().SetValue(ChallengeController.instance.GetStat(challenge.stats[i]).valueTemplate.Replace("{[VAL]}", mission.GetStat(challenge.stats[i], 1)).Replace("{[VAL2]}", mission.GetStat(challenge.stats[i], 2)));
            challengeStatItemObject.transform.localScale = Vector3.one;
            challengeStatItemObject.transform.localRotation = challengeStatHolder.transform.localRotation;
            challengeStatItemObject.transform.localPosition = new Vector3(challengeStatHolder.transform.localPosition.x, challengeStatHolder.transform.localPosition.y, 0f);
        }

        if (successful) {
            challengePopupTitle.text = challengeCompleteString;
            retryButton.SetActive(false);
            rewardButton.SetActive(true);
            exitButton.SetActive(false);
            rewardBlock.SetActive(true);
            challengeAttemptsBlock.SetActive(false);
            challengeCompleteIcon.sprite = challenge.GetIcon();
            challengeCompleteMessage.SetActive(true);

            challengePopupScore.text = StarText.NiceFloat(mission.GetScore());
            // The stored best is read here, before ApplyReward runs below.
            challengePopupPBScore.text = StarText.NiceFloat(mission.scoreAchieved);
            challengeReward.text = mission.RewardReadout(true);

            ChallengeController.instance.ApplyReward(mission);
            // Invoke finds the method by name after 3 seconds of scaled game time; renaming
            // OpenChallengeCompletePanel silently stops the popup from opening.
            Invoke("OpenChallengeCompletePanel", 3f);

        } else {
            challengePopupTitle.text = challengeFailureString;
            retryButton.SetActive(true);
            rewardButton.SetActive(false);
            exitButton.SetActive(true);
            rewardBlock.SetActive(false);
            challengePopupScore.text = "-";
            challengePopupPBScore.text = StarText.NiceFloat(mission.scoreAchieved);
            challengeAttemptsBlock.SetActive(true);
            // Uses the same attempts-plus-one rule as the briefing, showing the number of the next
            // try.
            challengeAttemptsText.text = missionAttemptsTemplate.Replace("{[AMOUNT]}", StarText.NiceFloat(mission.attempts + 1));
            challengeStatusText.text = missionStatusTemplate.Replace("{[STATUS]}", mission.Status());

            if (mission.hints.Length > 0) {
                hintBlock.SetActive(true);
                scorePart.SetActive(false);
                // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                // Length-1; when hints exist, the hint takes the place of the score section.
                hintText.text = hintTextTemplate.Replace("{[HINT]}", mission.hints[Random.Range(0, mission.hints.Length)]);
            }

            // On failure the panel opens after 2 seconds instead of the 3 used for success.
            Invoke("OpenChallengeCompletePanel", 2f);
        }
    }

    void OpenChallengeCompletePanel() {
        challengeCompletePopup.SetActive(true);
    }

    public void RetryChallenge() {
        challengeCompletePopup.SetActive(false);
        pause.enabled = true;
        // After the restart, the same ResumeQuietly and DisableLoader pair that StartChallenge
        // ends with is called.
        ChallengeController.instance.RestartScenario();
        pause.ResumeQuietly();
        DisableLoader();
    }

    public void Quit() {
    }

    public void ShowPopupTimer(float timeLeft) {
        // N2 gives two decimals with culture grouping, so 3.14159 shows as 3.14s, and 1234.5 shows
        // as 1,234.50s under an English culture.
        timerPopupReadout.text = "" + string.Format("{0:N2}", timeLeft) + 's';
        // The sound plays only when the popup first becomes visible; later calls just update the
        // readout.
        if (!timerPopupMessage.activeSelf) {
            timerPopupMessage.SetActive(true);
            AudioController.music.PlayGuiItem("EndlessOuttaTime");
        }
    }
}
