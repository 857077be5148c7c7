using Message;
using UnityEngine;
using System;
/// <summary>
/// This is the base victory class, it's a victory argument so things like emptying all the resources off the map can be used to declare victory
/// </summary>
[Serializable]
public abstract class VictoryBase : ChallengeItem, IComparable<VictoryBase>{
    /// <summary>
    /// HIGHER VALUES ARE MORE IMPORTANT!
    /// VALUES WILL OVERRIDE OTHER SECTIONS
    /// FOR EXAMPLE, TURN ON CONTROLS AS VALUE 1 OVERRIDES VALUE 0, HIGHER VALUES OVERRIDE LOWER ONES
    /// </summary>
    public int Priority;
    public VictoryBase beginAfter;

    public abstract float PercentageRemaining();
    public abstract string VictoryProgress();
    public abstract bool isComplete();
    public abstract void RegisterEnemy(GameObject enemy);
    public abstract void ReportDeath(GameObject enemy);
    
    public int Compare(VictoryBase x, VictoryBase y)
    {
        return x.Priority-y.Priority;
    }

    public int CompareTo(VictoryBase other)
    {
        return this.Priority-other.Priority;
    }
}
