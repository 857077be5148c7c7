/*
 * Mining objective that counts down the resources still needed. The count is the target minus the
 * current level's stored total minus this session's resources.
 */
using UnityEngine;

public class ResourceCollection : Objective
{
    public int resourcesToCollect;
    int resourcesRemaining;

    LevelData curLevel;
    void Start()
    {
        curLevel = ShipController.control.FindLevelDataByTag(LevelController.levelcontroller.levelTag);
    }

    public override string ObjectiveText()
    {
        if(resourcesRemaining > 0 )
        {
            return string.Format("Mine {0:N0}RU ", resourcesRemaining);
        }

        return "Mining Complete";
    }

    void Update()
    {
        // For example, 500 to collect, 120 stored and 80 gathered leave 300, shown as "Mine
        // 300RU". ObjectiveComplete uses the value from the last Update, which is 0 before the
        // first Update runs.
        resourcesRemaining = resourcesToCollect - curLevel.resourcesCollected - ShipController.control.gameResources;
    }

    public override bool ObjectiveComplete()
    {
        if(resourcesRemaining <= 0)
        {
            return true;
        }

        return false;
    }
}
