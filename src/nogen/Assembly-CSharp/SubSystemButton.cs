/*
 * Base for ability buttons. It stores charges up to a maximum, refills them over time, drives the
 * slider and button state, and sets keydown for one frame when the slot's number key is pressed
 * while the button is usable. Subclasses set chargeRechargeTime in Start, read keydown after
 * base.Update, and decrement storedCharges when an activation succeeds. Recharge speed scales with
 * the combat controller's cooldown bonus and target acquisition amount, and triples after a boost
 * orb.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubSystemButton : MonoBehaviour
{
	protected int storedCharges;

	public int charges = 1;

	public int startingCharges = 1;

	public float chargeRechargeTime;

	private float chargeRechargeTimer;

	public bool abilityActive = true;

	public bool usableInBossMode = true;

	public int fuelConsumption;

	public Slider abilitySlider;

	public Button abilityButton;

	public SubSystemType subSystemType;

	public SubSystemLocation subsystemLocation;

	protected bool keydown;

	private float boostOrbBoost = 3f;

	private float cooldownBoost = 1f;

	private float targetAcquisitionBoost = 1f;

	public bool useCooldownBoost = true;

	public bool useTargetAcquisitionBoost;

	public virtual void Start()
	{
		storedCharges = startingCharges;
		Invoke("CheckCharged", 1f);
	}

	/// <summary>
	/// Run one second after Start: in endless or challenge mode an empty button gets one charge and
	/// a fresh timer, and elsewhere nothing changes.
	/// </summary>
	public void CheckCharged()
	{
		if ((bool)EndlessController.instance && EndlessController.instance.insideEndless)
		{
			if (storedCharges == 0)
			{
				storedCharges = 1;
				chargeRechargeTimer = 0f;
			}
		}
		else if ((bool)ChallengeController.instance && ChallengeController.instance.insideChallenge && storedCharges == 0)
		{
			storedCharges = 1;
			chargeRechargeTimer = 0f;
		}
	}

	public virtual void Update()
	{
		if (storedCharges < charges)
		{
			if (useCooldownBoost)
			{
				cooldownBoost = CombatController.combatcontroller.cooldownBonus;
			}
			if (useTargetAcquisitionBoost)
			{
				targetAcquisitionBoost = CombatController.combatcontroller.targetAcquisitionAmount;
			}
			if (CombatController.combatcontroller.JustUsedBoostOrb())
			{
				chargeRechargeTimer += Time.deltaTime * cooldownBoost * boostOrbBoost * targetAcquisitionBoost;
			}
			else
			{
				chargeRechargeTimer += Time.deltaTime * cooldownBoost * targetAcquisitionBoost;
			}
			if (chargeRechargeTime < chargeRechargeTimer)
			{
				// Leftover time carries into the next charge unless this one fills the button;
				// e.g. time 10, timer 10.3, 1 of 3 stored leaves 0.3.
				if (storedCharges + 1 < charges)
				{
					chargeRechargeTimer -= chargeRechargeTime;
				}
				else
				{
					chargeRechargeTimer = 0f;
				}
				storedCharges++;
			}
		}
		if (storedCharges > 0 && ShipController.control.HasFuel() && CombatController.combatcontroller.checkFuelForSubsystem(subSystemType))
		{
			if (!abilityButton.interactable)
			{
				abilityButton.interactable = true;
			}
		}
		else if (abilityButton.interactable)
		{
			abilityButton.interactable = false;
		}
		if (ShipController.control.IsStunned())
		{
			abilityButton.interactable = false;
		}
		if (!usableInBossMode && CombatController.combatcontroller.bossMode)
		{
			abilityButton.interactable = false;
		}
		// Fill is stored charges plus partial progress over the maximum; e.g. 1 stored, timer 5 of
		// 10 and 2 charges gives 0.75.
		abilitySlider.value = (storedCharges + chargeRechargeTimer / chargeRechargeTime) / charges;
		keydown = false;
		// Keys 1 to 4 map to the four slots, and input is ignored while the player is dead, a
		// story runs, time is paused or the button is off.
		if (!CombatController.combatcontroller.IsPlayerDead() && !StoryController.controller.BusyWithStory() && !(Time.timeScale == 0f) && abilityButton.IsInteractable())
		{
			switch (subsystemLocation)
			{
			case SubSystemLocation.Location1:
				if (Input.GetKeyDown(KeyCode.Alpha1))
				{
					keydown = true;
				}
				break;
			case SubSystemLocation.Location2:
				if (Input.GetKeyDown(KeyCode.Alpha2))
				{
					keydown = true;
				}
				break;
			case SubSystemLocation.Location3:
				if (Input.GetKeyDown(KeyCode.Alpha3))
				{
					keydown = true;
				}
				break;
			case SubSystemLocation.Location4:
				if (Input.GetKeyDown(KeyCode.Alpha4))
				{
					keydown = true;
				}
				break;
			}
		}
	}
}
