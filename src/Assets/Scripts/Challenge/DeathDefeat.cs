/*
 * Fail condition that becomes complete when the player's health drops to zero or below.
 */
using UnityEngine;

public class DeathDefeat : VictoryBase
{
    public override bool isComplete() {
        // Also returns true whenever Active is false, and logs on every call that returns true.
        if (Active && ShipController.control.gameHealth > 0f) {
            return false;
        }
        Debug.Log("Heck it, player died");
        return true;
    }

    public override float PercentageRemaining() {
        return 0f;
    }

    public override void RegisterEnemy(GameObject enemy) {
    }

    public override void ReportDeath(GameObject enemy) {
    }

    public override void ResetChallenge() {
        Active = false;
    }

    public override void StartChallenge() {
        Active = true;
    }

    public override void StopChallenge() {
        Active = false;
    }

    public override string VictoryProgress() {
        return string.Empty;
    }
}
