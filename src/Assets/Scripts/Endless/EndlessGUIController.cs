/*
 * Drives the endless mode menus: the wave screen before the first wave and between waves, the
 * death screen, the cashout screen, a countdown popup, and a screenshot mode that hides the
 * interface. It reads wave, reward and fee values from EndlessController.instance. It fills text
 * labels by replacing placeholders in templates that Start copies from those labels, so Start must
 * run before any screen opens. Opening a screen sets paused, blocks movement and stops time, and
 * StartWave, TryWaveAgain and RespawnIntoActiveWave undo all three. Because time is stopped while
 * menus show, tweens and waits use unscaled or realtime timing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SA.Android.App;
using SA.Android.Utilities;
using SA.Common.Models;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using ArabicSupport;

/// <summary>
/// Serializable settings for one selectable endless multiplier, edited in the inspector; each of
/// the six factors starts at 1.
/// </summary>
[System.Serializable]
public class EndlessMultiplier{
    public string buttonLabel;
    public bool defaultMulti;
    public ColourTag buttonColour;
    public string description;
    public float rewardMulti = 1f;
    public float timeMulti = 1f;
    public float asteroidsMulti = 1f;
    public float difficultyMulti = 1f;
    public float retryfeeMulti = 1f;
    public float deathfeeMulti = 1f;    
}

/// <summary>
/// Other scripts, such as the screenshot panel, reach the scene's controller through the static
/// instance field.
/// </summary>
public class EndlessGUIController : MonoBehaviour {
      [Header("Minimise/screenshottery")]
      public CanvasGroup[] mainGUICanvases;
      public GameObject screenshotScreen;
      public GameObject enableScreenshotButton;
      public GameObject disableScreenshotButton;
      public GameObject bottomScreenshotButtons;
      public TextMeshProUGUI screenshotReadout;
      public GameObject saveScreenshotButton;

      [Header("Main panels")]
      public GameObject waveScreen;
      public GameObject deathScreen;
      public GameObject cashoutScreen;

      [Header("Timer popup")]
      public GameObject timerPopupMessage;
      public TextMeshProUGUI timerPopupReadout;

      [Header("Wave screen setup")]
      public TextMeshProUGUI wsTitle;
      public GameObject wsStartEndlessInfo;
      public GameObject wsEndWaveInfo;
      public GameObject wsCashOutButton;
      public GameObject wsBackOutButton;
      public GameObject wsCurrentRewardContainer;
      public TextMeshProUGUI wsPBWaves;
      public TextMeshProUGUI wsPBRU;
      public TextMeshProUGUI wsPBLB;
      public Image wsScoreBadge;
      public TextMeshProUGUI wsScoreTitle;
      public TextMeshProUGUI wsScoreDesc;
      /// <summary>
      /// Holds the authored text of wsScoreDesc, copied in Start, with the *p*, *wavescore* and
      /// *totalscore* placeholders that are filled when a wave ends.
      /// </summary>
      string wsScoreDescTemplate;
      public TextMeshProUGUI wsWaveRewardRU;
      public TextMeshProUGUI wsWaveRewardRoids;
      public TextMeshProUGUI wsWaveRewardTotal;
      public TextMeshProUGUI wsCurrentReward;
      /// <summary>
      /// Start overwrites this with the label's authored text, so a value set in the inspector is
      /// not kept.
      /// </summary>
      public string wsCurrentRewardTemplate;
      public TextMeshProUGUI wsNextWaveNumber;
      public TextMeshProUGUI wsNextWaveRU;
      public TextMeshProUGUI wsNextWaveLB;
      public TextMeshProUGUI wsNextWaveTime;
      public GameObject wsNextWaveList;
      public ScrollRect wsNextWaveListScroller;
      public GameObject wsNextWaveListItem;
      public GameObject wsLoadingAnimation;

      [Header("Death screen setup")]
      public TextMeshProUGUI dsTitle;
      public TextMeshProUGUI dsScore;
      string dsScoreTemplate;
      public GameObject dsRetryCol;
      public GameObject dsRetryNopeCol;
      public GameObject dsRespawnCol;
      public GameObject dsRespawnNopeCol;
      public TextMeshProUGUI dsCurrentRewardRU;
      public TextMeshProUGUI dsCurrentRewardLB;
      public TextMeshProUGUI dsThisWaveRewardRU;
      public TextMeshProUGUI dsThisWaveRewardLB;
      public TextMeshProUGUI dsNextWaveRewardRU;
      public TextMeshProUGUI dsNextWaveRewardLB;
      public TextMeshProUGUI dsRetryFeePercent;
      public string dsRetryFeePercentTemplate;
      public TextMeshProUGUI dsRetryFeeRU;
      public string dsRetryFeeRUTemplate;
      public TextMeshProUGUI dsNanocoresRemaining;
      public Button dsRespawnButton;
      public GameObject dsNanocoreShopPopup;
      public TextMeshProUGUI dsDeathFeePercent;
      public string dsDeathFeePercentTemplate;
      public TextMeshProUGUI dsDeathFeeRU;
      public string dsDeathFeeRUTemplate;
      public TextMeshProUGUI dsCashOutReward;
      public string dsCashOutRewardTemplate;

      [Header("Cashout screen setup")]
      public TextMeshProUGUI csWaves;
      public string csWavesTemplate;
      public TextMeshProUGUI csReward;
      public string csRewardTemplate;
      public TextMeshProUGUI csFee;
      public string csFeeTemplate;
      public GameObject csFeeContainer;

      /// <summary>
      /// Set only by the first Start that finds it empty; a later instance leaves it pointing at
      /// the first.
      /// </summary>
      public static EndlessGUIController instance;
      /// <summary>
      /// True while a menu has stopped play; UpdateNanocoreCount keeps refreshing only while this
      /// holds.
      /// </summary>
      public bool paused;
      string savedFileName;

      /// <summary>
      /// Copies every placeholder template before any label is rewritten. If a screen filled a
      /// label first, its template would hold filled text, and later Replace calls would find no
      /// placeholders.
      /// </summary>
      void Start () {
            if (instance == null)
            {
                  instance = this;
            }
            wsCurrentRewardTemplate = wsCurrentReward.text;
            dsCashOutRewardTemplate = dsCashOutReward.text;
            dsRetryFeePercentTemplate = dsRetryFeePercent.text;
            dsDeathFeePercentTemplate = dsDeathFeePercent.text;
            dsRetryFeeRUTemplate = dsRetryFeeRU.text;
            dsDeathFeeRUTemplate = dsDeathFeeRU.text;
            csFeeTemplate = csFee.text;
            csRewardTemplate = csReward.text;
            csWavesTemplate = csWaves.text;

            wsScoreDescTemplate = wsScoreDesc.text;
            dsScoreTemplate = dsScore.text;
      }

      /// <summary>
      /// Hides the interface for a clean capture: the enter button and bottom buttons go first, and
      /// the readout is cleared and shown. Then the canvases fade out and the wave screen plays its
      /// exit.
      /// </summary>
      public void EnableScreenshotMode(){
            enableScreenshotButton.SetActive(false);
            bottomScreenshotButtons.SetActive(false);
            screenshotReadout.text = string.Empty;
            // SetUpdate(true) runs the fade on unscaled time, so it still plays while
            // Time.timeScale is 0 under the wave screen.
            screenshotReadout.DOFade(1f, 0.2f).SetUpdate(true);
            for(int i=0; i<mainGUICanvases.Length; i++)
            {
                  // Each canvas fades out after 0.4 s, and its completion re-shows the bottom
                  // buttons, so the callback runs once per canvas; with an empty array the buttons
                  // stay hidden.
                  mainGUICanvases[i].DOFade(0f, 0.5f).SetUpdate(true).SetDelay(0.4f).OnComplete(EnableScreenshotDisableButtonAgain);
            }
            // Clears an Exit trigger left from the last time screenshot mode closed, so the panel
            // does not leave as soon as it appears.
            screenshotScreen.GetComponent<Animator>().ResetTrigger("Exit");
            waveScreen.GetComponent<Animator>().SetTrigger("Exit");
            screenshotScreen.SetActive (true);
            // The save button appears only once storage permission is held; otherwise a request is
            // made and the answer is handled in HandleActionPermissionsRequestCompleted.
            if (PermissionsManager.IsPermissionGranted (AN_Permission.EXTERNAL_STORAGE)) {
			saveScreenshotButton.SetActive(true);
            } else {
                  saveScreenshotButton.SetActive(false);
            PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
            PermissionsManager.Instance.RequestPermissions (AN_Permission.EXTERNAL_STORAGE);    
            }
      }

      void HandleActionPermissionsRequestCompleted (AN_GrantPermissionsResult res)
      {
            // Shows the save button and stops listening only when the storage permission comes
            // back granted; any other result leaves the handler subscribed.
            foreach(KeyValuePair<AN_Permission, AN_PermissionState> kvp in res.RequestedPermissionsState) {
                  if(kvp.Key == AN_Permission.EXTERNAL_STORAGE) {
                        if(kvp.Value == AN_PermissionState.GRANTED) {
                              saveScreenshotButton.SetActive(true);
                              PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;
                        }
                        
                  }
            }
            
      }

      public void DisableScreenshotMode(){
            for(int i=0; i<mainGUICanvases.Length; i++)
            {
                  // Mirrors EnableScreenshotMode: canvases fade back in after 0.4 s on unscaled
                  // time, and each completion re-shows the enter-screenshot button.
                  mainGUICanvases[i].DOFade(1f, 0.5f).SetUpdate(true).SetDelay(0.4f).OnComplete(EnableScreenshotButtonAgain);
            }
            waveScreen.SetActive(true);
            screenshotScreen.GetComponent<Animator>().SetTrigger("Exit");
      }

      void EnableScreenshotDisableButtonAgain()
      {
            bottomScreenshotButtons.SetActive(true);
      }

      void EnableScreenshotButtonAgain()
      {
            enableScreenshotButton.SetActive(true);
      }

      public void TakeScreenshot(){
            bottomScreenshotButtons.SetActive(false);
            StartCoroutine(TakeActualScreenshot());
      }

      IEnumerator TakeActualScreenshot()
      {
            // Waits one frame so the bottom buttons hidden by TakeScreenshot are gone from the
            // rendered frame before capture.
            yield return null;
            // Subscribes before the save call so a result raised at once is not missed;
            // OnScreenshotSaved removes the handler.
            AndroidCamera.Instance.OnImageSaved += OnScreenshotSaved;
            // The file name joins a fixed prefix, the endless type and the local time to the
            // minute, so two shots in the same minute get the same name.
            savedFileName = "Starlost-EndlessMode-"+
                        EndlessController.instance.endlessType+
                        "-"+
                        System.DateTime.Now.ToString("yyyyMMddHHmm");
            AndroidCamera.Instance.SaveScreenshotToGallery(savedFileName);
            // The buttons return one frame after the save request, not after the save result
            // arrives.
            yield return null;
            bottomScreenshotButtons.SetActive (true);
      }

      void OnScreenshotSaved(GallerySaveResult result) {
            // Unsubscribes first, so each subscription handles one save result.
            AndroidCamera.Instance.OnImageSaved -= OnScreenshotSaved;
            if(result.IsSucceeded) {
                  screenshotReadout.text = "Saved to gallery!";

            } else {
                  screenshotReadout.text ="Image save failed! Oh noooo";
            }
      }

      public void ShowPopupTimer()
      {
            // Shows the time left in the wave; for example, waveDuration 60 and waveTimer 52.5
            // give "7.50s". Each call refreshes the text.
            timerPopupReadout.text = string.Format("{0:N2}", EndlessController.instance.currentWave.waveDuration - EndlessController.instance.waveTimer) + "s";
            // The sound plays only when the popup first becomes visible, not on every refresh.
            if(!timerPopupMessage.activeSelf)
            {
                  timerPopupMessage.SetActive(true);
                  AudioController.music.PlayGuiItem("EndlessOuttaTime");

            }
      }

      public void RespawnIntoActiveWave()
      {
            // With no respawn cores, the shop popup opens and the player stays on the death
            // screen.
            if(LootboxController.instance.RespawnCores == 0)
            {
                  ShowNanocoreShopPopup();
            }
            else
            {
                  
                  PlayerDiedAnimation bah = SetStaticShipObject.ship.GetComponent<PlayerDiedAnimation>();
                  bah.UseNanocore();
            
                  // Disabled so a second tap cannot spend another core before the screen exits;
                  // OpenDeathScreen re-enables it.
                  dsRespawnButton.interactable = false;
                  AdHandler.ads.FinishBannerTop();
                  // Clearing paused also ends the UpdateNanocoreCount loop at its next check.
                  paused = false;
                  Time.timeScale = 1f;
                  MovementControl.control.UnblockPlayerMovement();
                  deathScreen.GetComponent<Animator>().SetTrigger("Exit");
                  // Resets the wave timer, so the wave clock starts over from zero after a
                  // respawn.
                  EndlessController.instance.waveTimer = 0;
                  AudioController.music.PlayGuiItem("EndlessWaveStart");
                  AudioController.music.SetMusic("combat");


            }
      }

      public void ShowNanocoreShopPopup()
      {
            dsNanocoreShopPopup.SetActive(true);
      }

       public void CloseNanocoreShopPopup()
      {
            dsNanocoreShopPopup.GetComponent<Animator>().SetTrigger("Exit");
      }

      /// <summary>
      /// Polls every 0.1 s of real time because Time.timeScale is 0 on the death screen; this also
      /// shows the new count after a purchase from the shop popup.
      /// </summary>
      IEnumerator UpdateNanocoreCount()
      {
            while(paused == true)
            {
                  dsNanocoresRemaining.text = "Nanocores: "+LootboxController.instance.RespawnCores;
                  yield return new WaitForSecondsRealtime(0.1f);
            }
      }

      public void BuyNanocore(string purchaseID)
      {
            // The popup closes right after the purchase call; the new core count appears through
            // the UpdateNanocoreCount poll, not here.
            PurchaseHandler.purchase(purchaseID);
           CloseNanocoreShopPopup();
      }

      public void TryWaveAgain()
      {
            // Restarts the wave, charges the retry fee and counts the retry on the controller, all
            // before the screen is dismissed.
            EndlessController.instance.RestartCurrentWave();
            EndlessController.instance.DeductRetryFee();
            EndlessController.instance.IncrementRetryCounter();
            AdHandler.ads.FinishBannerTop();
            paused = false;
            Time.timeScale = 1f;
            MovementControl.control.UnblockPlayerMovement();
            deathScreen.GetComponent<Animator>().SetTrigger("Exit");
            EndlessController.instance.waveTimer = 0;
            PlayerDiedAnimation bah = SetStaticShipObject.ship.GetComponent<PlayerDiedAnimation>();
            bah.CompleteRURespawn();
            AudioController.music.PlayGuiItem("EndlessWaveStart");
            AudioController.music.SetMusic("combat");
      }

      public void CashOutFromDeath()
      {
            // The controller's cashout runs first, so the totals read below are the ones it
            // leaves.
            EndlessController.instance.CashOutFromDeath();
            AudioController.music.PlayGuiItem("EndlessCashOut");

            cashoutScreen.SetActive(true);
            csFeeContainer.SetActive(true);
            csWaves.text = csWavesTemplate.Replace("*waves*", EndlessController.instance.completedWaves.ToString()).Replace("*score*", string.Format("{0:N0}", EndlessController.instance.currentScore));
            csReward.text = csRewardTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardRU)).Replace("*lbamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardLB));
            // deathFee is a fraction, so 0.25 shows as "25%".
            csFee.text = csFeeTemplate.Replace("*fee*", (EndlessController.instance.deathFee*100).ToString()+"%");
      }

      public void CashOutFromWaveStart()
      {
            EndlessController.instance.CashOutFromWaveScreen();
            AudioController.music.PlayGuiItem("EndlessCashOut");

            cashoutScreen.SetActive(true);
            // Cashing out from the wave screen charges no death fee, so the fee line is hidden.
            csFeeContainer.SetActive(false);
            csWaves.text = csWavesTemplate.Replace("*waves*", EndlessController.instance.completedWaves.ToString()).Replace("*score*", string.Format("{0:N0}", EndlessController.instance.currentScore));
            csReward.text = csRewardTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardRU)).Replace("*lbamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardLB));
      }

      /// <summary>
      /// Resumes play from the wave screen: combat music starts, the camera resets and the banner
      /// closes. Time and movement are restored and the wave timer is zeroed.
      /// </summary>
      public void StartWave()
      {
            AudioController.music.SetMusic("combat");

            AudioController.music.FadeInCombat();
            AudioController.music.PlayGuiItem("EndlessWaveStart");

            EndlessController.instance.ResetPlayerCamera();
            AdHandler.ads.FinishBannerTop();

            paused = false;
            Time.timeScale = 1f;
            MovementControl.control.UnblockPlayerMovement();

            waveScreen.GetComponent<Animator>().SetTrigger("Exit");
            EndlessController.instance.waveTimer = 0;
      }

      /// <summary>
      /// Shows the wave screen in its pre-start form, with personal bests and the first wave's
      /// preview in place of the last wave's results.
      /// </summary>
      public void OpenStartEndlessScreen()
      {
            AudioController.music.SetMusic("ambient");
            AudioController.music.PlayGuiItem("EndlessWaveEnd");

            // Collects garbage while play is frozen, when a hitch will not be noticed.
            System.GC.Collect();
            AdHandler.ads.RequestBannerTop();
            paused = true;
            Time.timeScale = 0;
            MovementControl.control.BlockPlayerMovement();
            Debug.Log("Opening start endless screen");
            PauseMenu.pause.pauseMenu.SetActive(false);
            waveScreen.SetActive(true);
            deathScreen.SetActive(false);
            wsTitle.text = "ENDLESS - "+EndlessController.instance.endlessType.ToUpper();
            wsStartEndlessInfo.SetActive(true);
            wsEndWaveInfo.SetActive(false);
            wsCurrentRewardContainer.SetActive(false);
            wsCashOutButton.SetActive(false);
            wsBackOutButton.SetActive(true);

            wsPBWaves.text = EndlessController.instance.pbWaves + " waves";
            wsPBRU.text = string.Format("{0:N0}", EndlessController.instance.pbRU)+" RU";
            wsPBLB.text = string.Format("{0:N0}", EndlessController.instance.pbLB)+" Points";

            wsNextWaveNumber.text = "Wave "+EndlessController.instance.waveNumber;
            wsNextWaveRU.text = string.Format("{0:N0}", EndlessController.instance.RampedWaveRewardRU()) + " RU" + EndlessController.instance.GetRewardMultiString();
            wsNextWaveLB.text = string.Format("{0:N0}", EndlessController.instance.currentRewardLB) + " Points" + EndlessController.instance.GetRewardMultiString();
            // Splits currentWaveSeconds into minutes and seconds; for example, 135 gives 135/60 =
            // 2.25, so "2m", and 135 - 2*60 = 15, so "15s". The timer multiplier text follows.
            wsNextWaveTime.text = ((int)(EndlessController.instance.currentWaveSeconds/60f)).ToString()+"m "+((int)((float)(EndlessController.instance.currentWaveSeconds - ((int)(EndlessController.instance.currentWaveSeconds/60f)) * 60))).ToString()+"s"+EndlessController.instance.GetTimerMultiString();
            // The loading animation stays until SetupWaveItemsContent finds the next wave's items.
            wsLoadingAnimation.SetActive(true);
            StartCoroutine(SetupWaveItemsContent());
      }

      public void OpenEndWaveScreen(){
            AudioController.music.PlayGuiItem("EndlessWaveEnd");
            AudioController.music.FadeOutCombat();
            System.GC.Collect();
            AdHandler.ads.RequestBannerTop();
            paused = true;
            // The screen itself opens two real seconds later. Meanwhile time slows to a stop over
            // 0.8 s, and the tween runs on unscaled updates so it keeps going as timeScale falls.
            StartCoroutine(ActuallyOpenEndWaveScreen());
            DOTween.To(()=> Time.timeScale, x=> Time.timeScale = x, 0f, 0.8f).SetUpdate(true);
            MovementControl.control.BlockPlayerMovement();
            Debug.Log("Opening end wave screen soon");
}

      IEnumerator ActuallyOpenEndWaveScreen()
      {
            yield return new WaitForSecondsRealtime(2f);
            AudioController.music.SetMusic("ambient");

            PauseMenu.pause.pauseMenu.SetActive(false);
            waveScreen.SetActive(true);
            deathScreen.SetActive(false);
            // waveNumber already refers to the upcoming wave here, so the title uses waveNumber -
            // 1 and the next-wave label uses waveNumber; for example, 6 gives "WAVE 5 COMPLETE"
            // and "Wave 6".
            wsTitle.text = "WAVE "+(EndlessController.instance.waveNumber-1)+" COMPLETE";
            wsStartEndlessInfo.SetActive(false);
            wsEndWaveInfo.SetActive(true);
            wsCurrentRewardContainer.SetActive(true);
            wsCashOutButton.SetActive(true);
            wsBackOutButton.SetActive(false);
            wsWaveRewardRU.text = string.Format("{0:N0}", EndlessController.instance.currentWave.rewardRU)+" RU";
            wsWaveRewardRoids.text = string.Format("{0:N0}", EndlessController.instance.currentWave.asteroidRU)+" RU";
            // The total is the wave reward plus the asteroid reward; for example, 500 + 120 shows
            // "620 RU".
            wsWaveRewardTotal.text = string.Format("{0:N0}", (EndlessController.instance.currentWave.rewardRU+EndlessController.instance.currentWave.asteroidRU))+" RU";
            wsScoreBadge.sprite = EndlessController.instance.currentWaveBadge.badge;
            // *p* takes the wave's time percent with one decimal, so 73.46 shows as 73.5.
            wsScoreDesc.text = wsScoreDescTemplate.Replace("*p*", string.Format("{0:N1}", EndlessController.instance.currentWaveTimePercent)).Replace("*wavescore*", string.Format("{0:N0}", EndlessController.instance.currentWave.score)).Replace("*totalscore*", string.Format("{0:N0}", EndlessController.instance.currentScore));
            wsScoreTitle.text = EndlessController.instance.currentWaveBadge.title;
            wsCurrentReward.text = wsCurrentRewardTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardRU)).Replace("*lbamount*", string.Format("{0:N0}", EndlessController.instance.totalRewardLB));
            wsNextWaveNumber.text = "Wave "+EndlessController.instance.waveNumber;
            wsNextWaveRU.text = string.Format("{0:N0}", EndlessController.instance.RampedWaveRewardRU()) + " RU" + EndlessController.instance.GetRewardMultiString();
            wsNextWaveLB.text = string.Format("{0:N0}", EndlessController.instance.currentRewardLB) + " Points" + EndlessController.instance.GetRewardMultiString();
            wsNextWaveTime.text = ((int)(EndlessController.instance.currentWaveSeconds/60f)).ToString()+"m "+((int)((float)(EndlessController.instance.currentWaveSeconds - ((int)(EndlessController.instance.currentWaveSeconds/60f)) * 60))).ToString()+"s"+EndlessController.instance.GetTimerMultiString();
            wsLoadingAnimation.SetActive(true);
            StartCoroutine(SetupWaveItemsContent());
      }

      /// <summary>
      /// Freezes play at once, unlike OpenEndWaveScreen, and fills the death screen's reward, fee
      /// and cashout previews from the controller.
      /// </summary>
      public void OpenDeathScreen(){
            System.GC.Collect();

            AdHandler.ads.RequestBannerTop();
            paused = true;
            Time.timeScale = 0;
            MovementControl.control.BlockPlayerMovement();
            AudioController.music.SetMusic("ambient");
            AudioController.music.PlayGuiItem("EndlessWaveFailed");

            Debug.Log("Opening end wave screen");
            waveScreen.SetActive(false);
            deathScreen.SetActive(true);
            PauseMenu.pause.pauseMenu.SetActive(false);

            dsRespawnButton.interactable = true;
            // Unlike the end-wave title, waveNumber here is the wave being played, so nothing is
            // subtracted.
            dsTitle.text = "WAVE "+EndlessController.instance.waveNumber+" FAILED";
            dsScore.text = dsScoreTemplate.Replace("*currentscore*", string.Format("{0:N0}", EndlessController.instance.currentScore));
            dsCurrentRewardRU.text = string.Format("{0:N0}", EndlessController.instance.totalRewardRU)+" RU";
            dsCurrentRewardLB.text = string.Format("{0:N0}", EndlessController.instance.totalRewardLB)+" Points";
            dsThisWaveRewardRU.text = string.Format("{0:N0}", EndlessController.instance.currentWave.rewardRU)+" RU";
            dsThisWaveRewardLB.text = string.Format("{0:N0}", EndlessController.instance.currentWave.rewardLB)+" Points";
            // Previews the next wave's reward as the current one raised by the increase fraction;
            // for example, 1000 RU with 0.1 shows "1,100 RU".
            dsNextWaveRewardRU.text = string.Format("{0:N0}", (EndlessController.instance.currentRewardRU * (1 + EndlessController.instance.rewardWaveIncreaseRU)))+" RU";
            dsNextWaveRewardLB.text = string.Format("{0:N0}", (EndlessController.instance.currentRewardLB * (1 + EndlessController.instance.rewardWaveIncreaseLB)))+" Points";
            dsCashOutReward.text = dsCashOutRewardTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.DeathCashOutTotalRewardRU())).Replace("*lbamount*", string.Format("{0:N0}", EndlessController.instance.DeathCashOutTotalRewardLB())).Replace("*score*", string.Format("{0:N0}", EndlessController.instance.DeathCashOutTotalScore()));
            // Fees are fractions shown as percentages, so a retryFee of 0.1 becomes 10.
            dsRetryFeePercent.text = dsRetryFeePercentTemplate.Replace("*fee*", (EndlessController.instance.retryFee*100f).ToString());
            dsDeathFeePercent.text = dsDeathFeePercentTemplate.Replace("*fee*", (EndlessController.instance.deathFee*100f).ToString());
            dsDeathFeeRU.text = dsDeathFeeRUTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.DeathCashOutFeeRU()));
            dsRetryFeeRU.text = dsRetryFeeRUTemplate.Replace("*ruamount*", string.Format("{0:N0}", EndlessController.instance.RetryFeeRU()));
            // Keeps the nanocore count current until paused is cleared.
            StartCoroutine(UpdateNanocoreCount());
      }

      IEnumerator SetupWaveItemsContent(){
            // Waits on real time until the controller has prepared a next wave with at least one
            // item; if that never happens, the loop never ends.
            while(EndlessController.instance.nextWave is null || EndlessController.instance.nextWave.items is null || EndlessController.instance.nextWave.items.Count ==  0)
            {
                  yield return new WaitForSecondsRealtime(0.1f);
            }
            wsLoadingAnimation.SetActive(false);
            // Signals the controller that the GUI has read the wave, after the wait and before the
            // list is built.
            EndlessController.instance.guiFinishedWithCurrentWave = true;
            // Removes the previous wave's rows; Destroy takes effect at the end of the frame.
            foreach (Transform child in wsNextWaveList.transform)
            {
                Destroy(child.gameObject);
            }

            // Sorts the controller's item list in place, highest danger rating first; for example,
            // ratings 0.8, 3.0, 1.5 become 3.0, 1.5, 0.8.
            EndlessController.instance.nextWave.items.Sort(delegate(EndlessWaveItem p1, EndlessWaveItem p2) {
                  return p2.calcedDangerRating.CompareTo(p1.calcedDangerRating);
                  });

            if(!(EndlessController.instance.nextWave.items is null))
            {
                  for(int i=0; i<EndlessController.instance.nextWave.items.Count; i++)
                  {
                        GameObject waveItemObject = Instantiate(wsNextWaveListItem) as GameObject;
                        EndlessWaveGUIItem ewg = waveItemObject.GetComponent<EndlessWaveGUIItem>();
                        ewg.SetTitle(EndlessController.instance.nextWave.items[i].title, EndlessController.instance.nextWave.items[i].quantity);
                        ewg.SetDamage(EndlessController.instance.nextWave.items[i].damageMultiplier, EndlessController.instance.nextWave.items[i].canUseDamageMulti);
                        ewg.SetHealth(EndlessController.instance.nextWave.items[i].healthMultiplier, EndlessController.instance.nextWave.items[i].canUseHealthMulti);
                        ewg.SetSpeed(EndlessController.instance.nextWave.items[i].speedMultiplier, EndlessController.instance.nextWave.items[i].canUseSpeedMulti);
                        // After reparenting, scale, rotation and z are reset so the row sits flat
                        // in the list at normal size, whatever the prefab held.
                        waveItemObject.transform.SetParent (wsNextWaveList.transform);
                        waveItemObject.transform.localScale = Vector3.one;
                        waveItemObject.transform.localRotation = wsNextWaveList.transform.localRotation;
                        waveItemObject.transform.localPosition = new Vector3(waveItemObject.transform.localPosition.x, waveItemObject.transform.localPosition.y, 0f);
                  }
            }
            // 1 is the top of a vertical ScrollRect, so the list opens at the most dangerous item.
            wsNextWaveListScroller.verticalNormalizedPosition = 1f;
      }
}
