/*
 * Reports a tagged enemy's death to its victory condition when the enemy is disabled, then removes
 * itself so it reports only once.
 */
using UnityEngine;

public class ChallengeVictoryTracker : MonoBehaviour {
    public VictoryBase reportTo;

    public static void AddVictoryTracker(GameObject who, VictoryBase reportee) {
        ChallengeVictoryTracker r = who.AddComponent<ChallengeVictoryTracker>();
        r.reportTo = reportee;
    }

    void OnDisable() {
        reportTo.ReportDeath(this.gameObject);
        Destroy(this);
    }
}
