/*
 * Ends the demo through CombatController when activated, and from then on reports that it has
 * fired.
 */
using UnityEngine;

public class EndDemoTrigger : EndTrigger
{
    private bool activated;

	public override void Activate()
	{
        CombatController.combatcontroller.EndDemo();
        activated = true;
	}

	public override bool HasActivated()
	{
        return activated;
	}
}
