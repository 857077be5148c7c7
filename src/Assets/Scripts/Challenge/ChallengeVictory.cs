/*
 * Decides a challenge's outcome each frame from two lists of conditions: it wins once every
 * victory condition is complete and loses once any fail condition is. It also sends progress text
 * to the objective readout. It runs only while Active, which StartChallenge sets and StopChallenge
 * clears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeVictory : ChallengeItem {
    public VictoryBase[] victoryConditions;
    public VictoryBase[] failConditions;
    // Start is called before the first frame update
    void Awake() {
        // Array.Sort uses VictoryBase's default comparison, which sets the order in which progress
        // lines are shown and checked.
        System.Array.Sort<VictoryBase>(victoryConditions);
    }

    public string VictoryCondition() {
        string output = string.Empty;
        string vic = string.Empty;
        for (int i = 0; i < victoryConditions.Length; i++) {
            vic = victoryConditions[i].VictoryProgress();
            // Empty progress strings are skipped, so outputs A, empty and C give A, a line break,
            // then C.
            if (vic != string.Empty) {
                output += vic;
                if (i < victoryConditions.Length - 1) {
                    output += "\n";
                }
            }
        }
        return output;
    }

    public bool CheckWin() {
        // An empty victory list counts as won on the first active frame.
        for (int i = 0; i < victoryConditions.Length; i++) {
            if (!victoryConditions[i].isComplete()) {
                return false;
            }
        }
        return true;
    }

    public bool CheckLose() {
        for(int i = 0; i < failConditions.Length; i++) {
            if (failConditions[i].isComplete()) {
                return true;
            }
        }
        return false;
    }

    public bool HasWon() {
        return false;
    }

    // Update is called once per frame
    void Update() {
        if (Active) {
            string display = VictoryCondition();
            GuiController.report.reportObjectiveInfo(display);
            // Win is tested first, so a frame where both hold ends as a success; ScenarioComplete
            // is called every frame until Active is cleared.
            if (CheckWin()) {
                ChallengeController.instance.ScenarioComplete(true);
            } else if (CheckLose()) {
                ChallengeController.instance.ScenarioComplete(false);
            }
        }
    }

    public override void ResetChallenge() {
        GuiController.report.reportObjectiveInfo(string.Empty); // Clear text in readout
    }
    public override void StartChallenge() {
        Active = true;
    }
    public override void StopChallenge() {
        Active = false;
        GuiController.report.reportObjectiveInfo(string.Empty); // Clear text in readout
    }
}
