/*
 * Passive subsystem that keeps the combat controller's synthesizer in step with fuel and removes
 * itself when no synthesizer is available.
 */
using UnityEngine;

public class SSSynthesizer : SubSystemPassive
{
	private void Start()
	{
		if (!ShipController.control.SynthesizerAvailable())
		{
			Object.Destroy(base.gameObject);
		}
		base.Start();
	}

	private void Update()
	{
		base.Update();
		// These checks run only while requiresPower is set: the synthesizer turns on when fuel is
		// present and off once fuel runs out.
		if (!CombatController.combatcontroller.synthesizerActive && ShipController.control.HasFuel() && requiresPower)
		{
			Activate();
		}
		if (CombatController.combatcontroller.synthesizerActive && !ShipController.control.HasFuel() && requiresPower)
		{
			Deactivate();
		}
	}

	public void Activate()
	{
		CombatController.combatcontroller.ActivateSynthesizer();
	}

	public void Deactivate()
	{
		CombatController.combatcontroller.DeactivateSynthesizer();
	}
}
