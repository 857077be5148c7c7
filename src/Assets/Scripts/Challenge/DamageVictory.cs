/*
 * Victory condition that is met once the current mission's damageDealt reaches damageRequired,
 * with a progress line showing the damage still needed.
 */
using Assets.Scripts.Helper;
using UnityEngine;

public class DamageVictory : VictoryBase {
    public int damageRequired;
    public int damageLeft;

    public string guiTemplate;
    public string guiKillName;
    public string guiFinished;

    public VictoryBase stopReportingWhenComplete;

    public override bool isComplete() {
        // damageLeft is recomputed only here, and the cast truncates: with 500 required and 320.7
        // dealt, 180 is left.
        damageLeft = damageRequired - (int)ChallengeController.instance.GetCurrentMission().damageDealt;

        if (damageLeft <= 0) {
            return true;
        }
        return false;
    }

    public override float PercentageRemaining() {
        // Uses the damageLeft from the last isComplete call, so 180 of 500 left returns 0.64.
        return 1f - ((float)damageLeft / (float)damageRequired);
    }


    public override void RegisterEnemy(GameObject enemy) {
        ChallengeVictoryTracker.AddVictoryTracker(enemy, this);
    }

    public override void ResetChallenge() {
        damageLeft = damageRequired;
    }

    public override void StartChallenge() {
        damageLeft = damageRequired;
    }

    public override string VictoryProgress() {
        // Shows nothing until beginAfter is complete, and nothing once stopReportingWhenComplete
        // is complete.
        if (beginAfter != null) {
            if (!beginAfter.isComplete()) {
                return string.Empty;
            }
        }
        if (stopReportingWhenComplete != null) {
            if (stopReportingWhenComplete.isComplete()) {
                return string.Empty;
            }
        }
        if (damageLeft > 0) {
            return guiTemplate.Replace("{[AMOUNT]}", StarText.NiceFloat(damageLeft)).Replace("{[TYPE]}", guiKillName);
        }
        return guiFinished;
    }

    public override void ReportDeath(GameObject enemy) {
        // It doesn't matter!
    }

    public override void StopChallenge() {
    }
}
