using Message;
using UnityEngine;
using System;
using Assets.Scripts.Helper;
/// <summary>
/// Provides a victory condition for 
/// When attached to a holder object that has waves or individual one off spawns of existing enemies attached
/// It will transfer automotically to let the challenge system monitor the enemies killed
/// </summary>
public class KillVictory : VictoryBase {
    public int killsRequired; //How many kills are required in total to satisfy victory
    public int killsLeft; //How many kills left cached an depicted in gui
    public string guiTemplate; //the template to show in the guid when this object is active "destroy {[AMOUNT]} {[TYPE]}"
    public string guiKillName; // the enemy type name to replace the {[TYPE]} in the gui
    public string guiFinished; //What to display when complete, remember this ster can be coloured for dramatic effect
    public VictoryBase stopReportingWhenComplete;

    public override bool isComplete() {
        if (killsLeft == 0) {
            return true;
        }
        return false;
    }
    public override float PercentageRemaining()
    {
        return 1.0f-(((float)killsLeft)/((float) killsRequired));
    }

    public override void RegisterEnemy(GameObject enemy) {
        ChallengeVictoryTracker.AddVictoryTracker(enemy, this);
    }

    public override void ResetChallenge(){
        killsLeft = killsRequired;
    }
    public override void StartChallenge() {
        killsLeft = killsRequired;
    }

    public override string VictoryProgress() {
        if(this.beginAfter != null && !this.beginAfter.isComplete()){
            return "";
        }

        if(this.stopReportingWhenComplete !=null && this.stopReportingWhenComplete.isComplete())
        {
            return "";
        }


        if (killsLeft > 0) {
            return this.guiTemplate.Replace("{[AMOUNT]}", StarText.NiceFloat(killsLeft)).Replace("{[TYPE]}",this.guiKillName);
        } else {
            return this.guiFinished;
        }

    }

    public override void ReportDeath(GameObject enemy) {
        killsLeft--;
    }
    
    public override void StopChallenge() {

    }

}
