/*
 * Keeps the in-flight HUD in step with the ship. Each LateUpdate reads current and maximum values
 * from ShipController.control to fill the sliders and toggle warning objects, while other systems
 * push events through the static report instance. Resource pickups and wave alerts go into a
 * message queue that Update drains one item at a time, and each item sets how long the next one
 * must wait. Objective sliders are pooled through their isTaken flag. Any change to the objective
 * panel disables its ContentSizeFitter, and the next Update turns it back on and resizes the
 * backgrounds. Timed hides use Invoke and CancelInvoke with method names given as strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
public class GuiController : MonoBehaviour {
	
    public Slider shieldsSlider;
    public ShieldFlasher shieldFlasher;
    public GameObject shieldWarning;
    /// <summary>
    /// Fractions of a full bar, compared against the slider values that LateUpdate computes as
    /// current divided by maximum.
    /// </summary>
    [Range(0, 1)]
    public float shieldWarningPercentage;
    public Slider hullSlider;
    [Range(0, 1)]
    public float hullSparkWarningPercentage;
    [Range(0, 1)]
    public float hullSmokeWarningPercentage;
	public Slider boostChargeSlider;
    public Slider boostChargeSlider2;
    public Slider boostChargedSlider;
    public Slider boostChargedSlider2;
	public Slider fuelSlider;
    public GameObject fuelWarning;
    [Range(0, 1)]
    public float fuelWarningPercentage;
    public Slider cargoSlider;
	public TextMeshProUGUI resourceQuantity;
    public GameObject healthWarning;
    public GameObject outofBoundsText;
    public Animator[] outOfBoundsAnimators;
    /// <summary>
    /// Hull fraction below which healthWarning shows; the warning also shows while outofBounds is
    /// set.
    /// </summary>
    public float healthWarningFlash;
    public bool outofBounds = false;
	/// <summary>
	/// Pool of objective bars; GetFreeObjectiveSlider hands out the first one whose isTaken is
	/// false.
	/// </summary>
	public ObjectiveSlider[] objectiveSliders;
    public GameObject returnToBaseGO;
    public GameObject GUI3GO;
    public GameObject blackFader;

	[Header("Death and nanocores")]
    public GameObject DeathScreenGO;

	[Header("Timer Bullshittery")]
	public GameObject[] timerBaseGO;
	public TextMeshProUGUI timerTitle;
	public TextMeshProUGUI timerText;

	[Header("Objectives Text")]
	public GameObject objectivesTitle;
	public GameObject remainingTitle;

	public TextMeshProUGUI infoReadOut;
	public RectTransform objectivesBackgroundStatic;
	public RectTransform objectivesBackgroundDynamic;
	public RectTransform objectivesBackgroundText;

	[Header("Message Time")]
	public float messageTime;
	private float messageTimer;

	[Header("Resource Notifications")]
	public float resourceTime;
	/// <summary>
	/// Non-generic queue of MessageItem objects that are cast back on dequeue; the wave case can
	/// swap it for a rebuilt queue.
	/// </summary>
	private Queue messageQueue;
	public GameObject ResourcePickup;
	public TextMeshProUGUI resourcePickupText;

    [Header("Resouce Dropoff")]
    public float dropoffDisplayTimer;
    public TextMeshProUGUI dropOffText;
    public GameObject dropOffGO;
    public GameObject cargoFull;
    public float cargoFullTime;

    [Header("Wave Info")]
    public GameObject waveWarning;
    public TextMeshProUGUI waveWarningText;
    public float waveTime;

    [Header("Disable these GOs when mothership is active")]
    public GameObject[] disableInsideMothership;

    [Header("Firegroup buttons")]
    public GameObject[] firegroupButton;

    //Runtime helpers
    private bool OutOfBoundsTextActive;
    /// <summary>
    /// Set by the first GuiController to wake; later instances keep running but do not replace it.
    /// </summary>
    public static GuiController report;
    /// <summary>
    /// The message last dequeued. It stays set until the queue is empty and its time has run out,
    /// which lets QueueWave tell whether a wave alert is on screen.
    /// </summary>
    private MessageItem currentMessage;
    private string rcache;
    /// <summary>
    /// Set by ReportResourceTransfer so that FinishResourceTransfer plays the exit animation only
    /// once per display.
    /// </summary>
    private bool ResourceScreenActive;

	void Awake () {
		if(report == null){
			report = this;
		}
        messageTimer = 0f;
        // Created here, so QueueResource and QueueWave need this Awake to have run first.
        messageQueue = new Queue();
    }

    void LateUpdate()
    {
        // Each bar is the current value divided by the ship's maximum, read fresh every frame.
        hullSlider.value = ShipController.control.gameHealth / ShipController.control.ShipHealth();
        cargoSlider.value = ShipController.control.gameCargo / ShipController.control.ShipCargo();
        shieldsSlider.value = ShipController.control.gameShield / ShipController.control.ShipShield();
        fuelSlider.value = ShipController.control.gameFuel / ShipController.control.ShipFuel();
        // N0 formats with group separators and no decimals, for example 12345 becomes 12,345 in an
        // en-US culture.
        resourceQuantity.text = string.Format("{0:N0}", ShipController.control.Resources);

        // Each warning checks activeInHierarchy before calling SetActive, so it changes state only
        // when its threshold is crossed, not on every frame.
        if (hullSlider.value < healthWarningFlash || outofBounds)
        {
            if (!healthWarning.activeInHierarchy)
            {
                healthWarning.SetActive(true);
            }
        }
        else
        {
            if (healthWarning.activeInHierarchy)
            {
                healthWarning.SetActive(false);
            }
        }

        // The spark and smoke objects live on ShipGraphics.instance, so that instance must exist
        // while this HUD updates.
        if (hullSlider.value < hullSparkWarningPercentage)
        {
            if(!ShipGraphics.instance.hullSparkWarning.activeInHierarchy)
            {
                ShipGraphics.instance.hullSparkWarning.SetActive(true);
            }
        }
        else
        {
            if (ShipGraphics.instance.hullSparkWarning.activeInHierarchy)
            {
                ShipGraphics.instance.hullSparkWarning.SetActive(false);
            }
        }

        if (hullSlider.value < hullSmokeWarningPercentage)
        {
            if (!ShipGraphics.instance.hullSmokeWarning.activeInHierarchy)
            {
                ShipGraphics.instance.hullSmokeWarning.SetActive(true);
            }
        }
        else
        {
            if (ShipGraphics.instance.hullSmokeWarning.activeInHierarchy)
            {
                ShipGraphics.instance.hullSmokeWarning.SetActive(false);
            }
        }

        // Shield and fuel warnings show while the bar is strictly below their percentage: a
        // setting of 0.25 shows at 0.2 but not at 0.25.
        if (shieldWarningPercentage>shieldsSlider.value)
        {
            if(!shieldWarning.activeInHierarchy)
            {
                shieldWarning.SetActive(true);
            }
        }
        else
        {
            if (shieldWarning.activeInHierarchy)
            {
                shieldWarning.SetActive(false);
            }
        }

        if (fuelWarningPercentage > fuelSlider.value)
        {
            if (!fuelWarning.activeInHierarchy)
            {
                fuelWarning.SetActive(true);
            }
        }
        else
        {
            if (fuelWarning.activeInHierarchy)
            {
                fuelWarning.SetActive(false);
            }
        }

        // Exact equality means the warning shows only at maximum cargo, and this per-frame check
        // hides it again as soon as cargo drops below that.
        if (ShipController.control.gameCargo == ShipController.control.ShipCargo())
        {
            if (!cargoFull.activeInHierarchy)
            {
                cargoFull.SetActive(true);
            }
        }
        else
        {
            if (cargoFull.activeInHierarchy)
            {
                cargoFull.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {

        QueueMessageHandler();
        
        // A disabled fitter means the objective panel changed since the last frame. Re-enabling it
        // and copying the text rect's sizeDelta to both backgrounds matches them to the new text,
        // and leaving it enabled makes this run once per change.
        if (!infoReadOut.GetComponent<ContentSizeFitter>().enabled)
		{
            infoReadOut.GetComponent<ContentSizeFitter>().enabled = true;
            objectivesBackgroundStatic.sizeDelta = objectivesBackgroundText.sizeDelta;
            objectivesBackgroundDynamic.sizeDelta = objectivesBackgroundText.sizeDelta;
        }
    }

    public void FadeToBlack()
    {
        // Does nothing without a fader; the fadeout trigger is only set when the fader has an
        // Animator.
        if(blackFader != null)
        {
            blackFader.SetActive(true);

            if (blackFader.GetComponent<Animator>() != null) {
                blackFader.GetComponent<Animator>().SetTrigger("fadeout");
            }
        }
    }

    public void FadeFromBlack()
    {
        if(blackFader != null)
        {
            // Only activates the fader; no trigger is set here.
            blackFader.SetActive(true);
        }
    }

	public void setTimerTitle(string value){
		// Skipped when no timer base objects are assigned, in which case the title is left
		// unchanged.
		if(timerBaseGO.Length == 0){
			return;
		}
		timerTitle.text = value;
	}

	public void setTimerText(string value){
		if(timerBaseGO.Length == 0 || timerText == null){
			return;
		}
		// Setting text also reveals every timer base object, so callers need no separate show
		// call; clearTimer hides them again.
		foreach(GameObject go in timerBaseGO){
			if(go.activeSelf == false){
				go.SetActive(true);
			}
		}
		timerText.text = value;
	}

	public void clearTimer(){
		if(timerBaseGO.Length == 0 || timerText == null){
			return;
		}
		foreach(GameObject go in timerBaseGO){
			if(go.activeSelf){
				go.SetActive(false);
			}
		}
	}

    public void enterMothership()
    {
        // Hides every listed object while docked; exitMothership shows the same list again and
        // rechecks the fire-group buttons.
        for(int i=0; i<disableInsideMothership.Length; i++)
        {
            disableInsideMothership[i].SetActive(false);
        }
    }
    public void exitMothership()
    {
        for (int i = 0; i < disableInsideMothership.Length; i++)
        {
            disableInsideMothership[i].SetActive(true);
        }
        ManageFireGroupButtons();
    }
    private void ManageFireGroupButtons()
    {
        Debug.Log("Fire group button check");
        // The buttons are all shown or all hidden, depending on whether
        // CombatController.combatcontroller reports fire-controlled turrets.
        if (CombatController.combatcontroller.CheckForFireControlledTurrets())
        {
            for (int i = 0; i < firegroupButton.Length; i++)
            {
                firegroupButton[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < firegroupButton.Length; i++)
            {
                firegroupButton[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Runs the check on every enable, so CombatController.combatcontroller must exist before this
    /// object becomes active.
    /// </summary>
    private void OnEnable()
    {
        ManageFireGroupButtons();
    }

    void QueueMessageHandler() {
        // The timer only grows while it is below messageTime, so it passes messageTime by at most
        // one frame and then stays there until a shown message resets it.
        if (messageTimer < messageTime) {
            messageTimer += Time.deltaTime;
        }

        if (messageTimer > messageTime) {
            // Each message gets one slot, and the slot length becomes that message's own time: a
            // pickup with resourceTime 2 delays the next message by about two seconds.
            if (messageQueue.Count > 0) {
                
                MessageItem message = (MessageItem)messageQueue.Dequeue();
                currentMessage = message;
                

                switch (message.messageType) {
                    case GuiMessageType.resourceAdd:
                        // Cancelling the pending hide gives the new pickup text its full
                        // resourceTime.
                        if (ResourcePickup.activeInHierarchy) {
                            ResourcePickup.SetActive(false);
                        }
                        CancelInvoke("TurnOffResourcePickup");
                        ResourcePickup.SetActive(true);
                        // The appended tag is a TextMesh Pro inline sprite placed after the amount
                        // text.
                        resourcePickupText.text = message.message + " <sprite=11>";
                        Invoke("TurnOffResourcePickup", resourceTime);
                        messageTime = resourceTime;
                        break;

                    case GuiMessageType.resourceFull:
                        if (!cargoFull.activeInHierarchy)
                        {
                            cargoFull.SetActive(true);
                        }
                        // Restarts the cargo-full timeout; LateUpdate still hides the object
                        // whenever cargo is below maximum.
                        CancelInvoke("DisableResouceFull");
                        Invoke("DisableResouceFull", cargoFullTime);
                        messageTime = cargoFullTime;
                        break;

                    case GuiMessageType.wave:
                        if (waveWarning.activeInHierarchy) {
                            waveWarning.SetActive(false);
                        }

                        CancelInvoke("TurnOffWaveWarning");
                        // Drains the rest of the queue, merging every wave message into this one
                        // and keeping the others in order. For example, dequeuing "4 X" with [wave
                        // "2 Y", resourceAdd, wave "1 Z"] remaining shows "4 X\r\n2 Y\r\n1 Z" and
                        // leaves only the resourceAdd queued.
                        MessageItem rem;
                        Queue newQ = new Queue();
                        string combinedMes = string.Empty;
                        if (messageQueue.Count > 0) {

                            while (messageQueue.Count > 0) {
                                rem = (MessageItem)(messageQueue.Dequeue());
                                if (rem.messageType == GuiMessageType.wave) {
                                    combinedMes += "\r\n" + rem.message;
                                }
                                else {
                                    newQ.Enqueue(rem);
                                }
                            }
                            messageQueue = newQ;
                        }

                        waveWarning.SetActive(true);
                        waveWarningText.text = message.message + combinedMes;
                        Invoke("TurnOffWaveWarning", waveTime);
                        messageTime = waveTime;
                        break;
                }

                // Reset only after a message is shown. With an empty queue the timer stays past
                // messageTime, so a newly queued message appears on the next frame.
                messageTimer = 0f;
            }
            else {
                // Clearing currentMessage here makes later QueueWave calls enqueue a new alert
                // instead of appending to the old text.
                if (currentMessage != null) {
                    currentMessage = null;
                }
            }
        }
    }

    void TurnOffWaveWarning() {
        waveWarning.SetActive(false);
    }

    void TurnOffResourcePickup() {
        ResourcePickup.SetActive(false);
    }

    /// <summary>
    /// Sets the flag that LateUpdate uses for the health warning. On leaving bounds it plays each
    /// animator's Exit trigger and hides the text half a second later, and OutOfBoundsTextActive
    /// makes repeated false reports do nothing.
    /// </summary>
    public void ReportOutOfBounds(bool outof) {
        outofBounds = outof;
        if (outof) 
        {
            OutOfBoundsTextActive = true;
            if (!outofBoundsText.activeInHierarchy)
            {
                outofBoundsText.SetActive(true);
            }
        }
        else 
        {
            if (OutOfBoundsTextActive)
            {
                OutOfBoundsTextActive = false;
                foreach (Animator anim in outOfBoundsAnimators)
                {
                    anim.SetTrigger("Exit");
                }
                // Cancel first so that only one hide is pending.
                CancelInvoke("TurnOffOutOfBoundsText");
                Invoke("TurnOffOutOfBoundsText", 0.5f);
            }
            
        }
    }

    void TurnOffOutOfBoundsText()
    {
        outofBoundsText.SetActive(false);
    }

    public void reportObjectiveInfo(string objectiveInfo){

        infoReadOut.text = objectiveInfo;

        // Empty info hides both headings. Otherwise endless mode shows the remaining heading and
        // normal play shows the objectives heading; the null check lets this run in scenes without
        // an EndlessController.
        if (objectiveInfo == string.Empty){
			objectivesTitle.SetActive(false);
            remainingTitle.SetActive(false);
        }
        else{
            if (EndlessController.instance != null && EndlessController.instance.insideEndless)
            {
                objectivesTitle.SetActive(false);
                remainingTitle.SetActive(true);
            }
            else
            {
                objectivesTitle.SetActive(true);
                remainingTitle.SetActive(false);
            }
                
		}
		// Disabling the fitter flags the panel for Update, which re-enables it next frame and
		// copies the rebuilt text size to the backgrounds.
		infoReadOut.GetComponent<ContentSizeFitter>().enabled = false;
        LayoutRebuilder.ForceRebuildLayoutImmediate(objectivesBackgroundText);
    }

    public void SetEndlessObjectiveMode()
    {
        objectivesTitle.SetActive(false);
        remainingTitle.SetActive(true);
    }
    
    public void ReportBoost(float booster)
    {

        boostChargeSlider.value = booster;
        boostChargeSlider2.value = booster;
    }

    
    public void ReportBoostChargeAvailable(float booster)
    {
        // Stops running value tweens on this object first, so a new report replaces the old
        // animation instead of competing with it.
        iTween.Stop(gameObject, "value");

        // Falling charge animates in 0.15 s with easeInExpo and rising charge in 0.25 s with
        // easeInCubic. Each tween sends its value to BoostPosition, which writes both sliders.
        if (booster<boostChargedSlider.value)
        {
            iTween.ValueTo(gameObject, iTween.Hash("time", 0.15, "from", boostChargedSlider.value, "to", booster, "easetype", iTween.EaseType.easeInExpo, "onupdate", "BoostPosition"));
            iTween.ValueTo(gameObject, iTween.Hash("time", 0.15, "from", boostChargedSlider2.value, "to", booster, "easetype", iTween.EaseType.easeInExpo, "onupdate", "BoostPosition"));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("time", 0.25, "from", boostChargedSlider.value, "to", booster, "easetype", iTween.EaseType.easeInCubic, "onupdate", "BoostPosition"));
            iTween.ValueTo(gameObject, iTween.Hash("time", 0.25, "from", boostChargedSlider2.value, "to", booster, "easetype", iTween.EaseType.easeInCubic, "onupdate", "BoostPosition"));
        }


    }

    void BoostPosition(float position)
    {
        boostChargedSlider.value = position;
        boostChargedSlider2.value = position;
    }

    /// <summary>
    /// Integer maximum for both charged sliders; values passed to ReportBoostChargeAvailable are on
    /// this scale.
    /// </summary>
    public void SetBoostChargeAvailableMaxValue(int val)
    {
        boostChargedSlider.maxValue = val;
        boostChargedSlider2.maxValue = val;
    }

    /// <summary>
    /// Every scrap tier collapses to one label, refined tiers get a Pure prefix, and other types
    /// use the enum name. The text is upper-cased, so T2Gold with amount 30 queues "+30 PURE GOLD".
    /// </summary>
    public void QueueResource(ResourceType rt, int amount) {
        //Change this into readable text and push to the message queue
        switch (rt) {
            case ResourceType.scrapone:
                rcache = "Scrap";
                break;
            case ResourceType.scraptwo:
                rcache = "Scrap";
                break;
            case ResourceType.scrapthree:
                rcache = "Scrap";
                break;
            case ResourceType.scrapfour:
                rcache = "Scrap";
                break;
            case ResourceType.scrapfive:
                rcache = "Scrap";
                break;
            case ResourceType.scrapsix:
                rcache = "Scrap";
                break;
            case ResourceType.T2Copper:
                rcache = "Pure Copper";
                break;
            case ResourceType.T2Gold:
                rcache = "Pure Gold";
                break;
            case ResourceType.T2Herculinium:
                rcache = "Pure Herculinium";
                break;
            case ResourceType.T2Iron:
                rcache = "Pure Iron";
                break;
            case ResourceType.T2Magnetite:
                rcache = "Pure Magnetite";
                break;
            case ResourceType.T2Malachite:
                rcache = "Pure Malachite";
                break;
            case ResourceType.T2Pyrrhotite:
                rcache = "Pure Pyrrhotite";
                break;
            case ResourceType.T2Silver:
                rcache = "Pure Silver";
                break;
            case ResourceType.T2Titanium:
                rcache = "Pure Titanium";
                break;
            case ResourceType.T2Tungsten:
                rcache = "Pure Tungsten";
                break;
            case ResourceType.T2Zinc:
                rcache = "Pure Zinc";
                break;
            default:
                rcache = rt.ToString().ToUpper();
                break;
        }

        messageQueue.Enqueue(new MessageItem(GuiMessageType.resourceAdd, "+" + amount + " " + rcache.ToUpper()));
    }

    public void QueueWave(string et, int amount) {
        //if the message is readily there then update the message, if not enqueue a new one
        if (currentMessage != null && currentMessage.messageType == GuiMessageType.wave) {
            waveWarningText.text += "\r\n" + amount + " " + et;
            messageTimer = 0f;
        }
        else {
            messageQueue.Enqueue(new MessageItem(GuiMessageType.wave, amount + " " + et));
        }
    }

    //This is takeen from the combat controller to show shield integrity
    public void FlashShield(float percentage) {
        // Hands the hit straight to the shield flasher, which adds a curve-weighted flash.
        shieldFlasher.TookDamage(percentage);
    }

    public void ReportResourceTransfer(int amount)
	{
        // Cancelling the pending hide keeps the panel up for dropoffDisplayTimer after the last of
        // several consecutive transfers.
        CancelInvoke("DisableResourceReport");

        if(!dropOffGO.activeInHierarchy)
        {
            dropOffGO.SetActive(true);
        }

		dropOffText.text = "+"+amount+" RU";
        Invoke("DisableResourceReport", dropoffDisplayTimer);
        ResourceScreenActive = true;
    }

    public void ReportResourceFull()
	{
        if (!cargoFull.activeInHierarchy)
        {
            cargoFull.SetActive(true);
        }
        // Requires an Animator on cargoFull; each call replays the Ping trigger even if the object
        // was already showing.
        Animator localAnimator = cargoFull.GetComponent<Animator>();
        localAnimator.SetTrigger("Ping");
	}

    void DisableResouceFull()
    {
        cargoFull.SetActive(false);
    }

	public void FinishResourceTransfer()
	{
        // Plays the exit animation only after a ReportResourceTransfer; the scheduled
        // DisableResourceReport still deactivates the object later.
        if (ResourceScreenActive)
        {
            ResourceScreenActive = false;
            dropOffGO.GetComponent<Animator>().SetTrigger("Exit");
        }
	}

    void DisableResourceReport()
    {
        dropOffGO.SetActive(false);
    }

    public void RestartLevel()
    {
        ShipController.control.NewGame("leveltemplate");
    }

    /// <summary>
    /// Returns the first free slider, marking it taken, showing it and its members, and flagging
    /// the panel for resizing. Returns null when every slider is taken, so callers must check.
    /// </summary>
    public ObjectiveSlider GetFreeObjectiveSlider()
    {
        for(int i=0; i<objectiveSliders.Length; i++)
        {
            if(!objectiveSliders[i].isTaken)
            {
                objectiveSliders[i].gameObject.SetActive(true);
                objectiveSliders[i].ActivateSliderMembers();
                objectiveSliders[i].isTaken = true;
                infoReadOut.GetComponent<ContentSizeFitter>().enabled = false;
                LayoutRebuilder.ForceRebuildLayoutImmediate(objectivesBackgroundText);
                return objectiveSliders[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reverses GetFreeObjectiveSlider. The returnee should come from objectiveSliders, because
    /// isTaken is the only record of who holds a slider.
    /// </summary>
    public void ReturnObjectiveSlider(ObjectiveSlider returnee)
    {
        returnee.isTaken = false;
        returnee.DeactivateSliderMembers();
        returnee.gameObject.SetActive(false);
        infoReadOut.GetComponent<ContentSizeFitter>().enabled = false;
        LayoutRebuilder.ForceRebuildLayoutImmediate(objectivesBackgroundText);
    }

    public void WipeLevelProgression()
	{
        
	}


    //THIS IS FOR DEBUGGING ONLY
    public void AddFiftyThousandResourcesToLevelController()
    {
        // Adds to the level data matched by LevelController's current levelTag.
        ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag).resourcesCollected += 50000;
    }
    //THIS IS FOR DEBUGGING ONLY
}
