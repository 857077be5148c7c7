/*
 * Holds the timing and payout state of each farm building and answers queries by buildingTag or
 * levelTag from building objects and UI. One static instance survives scene loads, and any
 * duplicate destroys itself. Activating a building stamps its start time. Once the start time plus
 * the duration is earlier than the UnbiasedTime clock, the building reports READY. Collecting then
 * pays out, restarts the timer, counts a use, recomputes the duration and payouts, and saves. Only
 * the tag, activation flag, start time and use count are written to BStats.dat; durations and
 * amounts are recalculated from them after loading.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary; //for saving
using System.IO;
using UnityEngine.SceneManagement;

public class BuildingController : MonoBehaviour
{
    //where we store all the base building information
    [Serializable]
    public class BuildingItem
    {
        //farm settings
        public bool nanoFarm;
        public int baseRUAmount = 500000;
        public int baseNanoAmount;
        public int baseTimeAmount = 82800;//82800 is 23 hours
        //progressions
        public float usageRUMultipler = 0.06f;
        public float usageNanoMultiplier;
        public float usageTimeMultiplier = 0.05f;
        //the caps of the multipliers
        public float maxUsageRUMulti = 1f;
        public float maxUsageNanoMulti = 1f;
        public float maxUsageTimeMulti = 1f;
        public float licenseBoost = 1f;
        /// <summary>
        /// This boost is private and nothing here changes it, so payouts start from 1 and only a
        /// licence adds licenseBoost on top.
        /// </summary>
        private float overallBoost = 1f;
        //tag for this building for the other controlling scripts
        public string buildingTag;
        //the end level tag of the farm
        public string levelTag;
        //has this building been activated?
        public bool activated;
        public int timesUsed;
        public int ruAmount;
        public int nanoAmount;
        public DateTime startTime;
        public int durationInSeconds;
        //returns the current status of the building as a string
        public string GetStatus()
        {
            if (!activated)
            {
                return "DORMANT";
            }
            else if(startTime.AddSeconds(durationInSeconds) < BuildingController.instance.nowTime())
            {
                // A building is READY only when its end time is strictly before now. The clock is
                // read through the controller instance, so that instance must already be set.
                return "READY";
            }
            return "IN PROGRESS";
        }
        public string GetStatusForUI()
        {
            if (!activated)
            {
                return "DORMANT";
            }
            else if (startTime.AddSeconds(durationInSeconds) < BuildingController.instance.nowTime())
            {
                return "READY";
            }
            // Progress uses format N, so with the usual two decimals a progress of 0.4567 reads
            // "IN PROGRESS, 45.67%".
            return "IN PROGRESS, " + string.Format("{0:N}", BuildingController.instance.GetProgressFloatByTag(buildingTag) * 100) + "%";
        }
        //calcualtes the duration
        public void SetNewDuration()
        {
            // The usage factor is clamped, so the duration is at most (1 + maxUsageTimeMulti)
            // times the base. For example, base 82800 with 4 uses at 0.05 gives a factor of 0.2,
            // so 82800 + 16560 = 99360 seconds.
            durationInSeconds = baseTimeAmount + (int)(baseTimeAmount * Mathf.Clamp(timesUsed * usageTimeMultiplier, 0, maxUsageTimeMulti));
        }
        //calculates the amount of RU the farm will payout when collected
        public void SetNewRUAmount()
        {
            float myBoost = overallBoost;
            if (ShipController.control != null)
            {
                if (ShipController.control.hasLicense)
                {
                    myBoost += licenseBoost;
                }
            }
            // Only the per-use multiplier is clamped, not its product with timesUsed, so the usage
            // bonus keeps growing with each use. For example, base 500000 with 3 uses at 0.06 and
            // no licence gives 500000 + 90000 = 590000; with a licence of boost 1 it gives 1000000
            // + 90000.
            ruAmount = (int)(baseRUAmount * myBoost) + ((int)(baseRUAmount * (timesUsed * Mathf.Clamp(usageRUMultipler, 0, maxUsageRUMulti))));
        }
        //calculates the amount of nanocore the farm will payout when collected
        public void SetNewNanocoreAmount()
        {
            float myBoost = overallBoost;
            if (ShipController.control != null)
            {
                if (ShipController.control.hasLicense)
                {
                    myBoost += licenseBoost;
                }
            }
            // This uses the same formula as RU. With usageNanoMultiplier left at 0, the payout is
            // just baseNanoAmount times the boost.
            nanoAmount = (int)(baseNanoAmount * myBoost) + ((int)(baseNanoAmount * (timesUsed * Mathf.Clamp(usageNanoMultiplier, 0, maxUsageNanoMulti))));
        }
    }
    //this is the information we store and is accessed by the building objects we are tracking here
    [Serializable]
    public class BuildingState
    {
        /// <summary>
        /// The saved subset of a BuildingItem; it is matched back to an item by buildingTag when
        /// loading.
        /// </summary>
        public string buildingTag;
        //has this building been activated?
        public bool activated;
        public DateTime lastActivated;
        public int timesUsed;
    }

    //only lets the saved building state types through when loading
    private sealed class BuildingStateBinder : SerializationBinder
    {
        /// <summary>
        /// Used only while reading the save file, and resolves just the state record type and its
        /// array.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(BuildingState).FullName)
            {
                return typeof(BuildingState);
            }
            if (typeName == typeof(BuildingState[]).FullName)
            {
                return typeof(BuildingState[]);
            }
            // Any other type aborts deserialization; Load catches the exception and applies
            // nothing.
            throw new SerializationException("Unexpected type in building save: " + typeName);
        }
    }

    /// <summary>
    /// Set by the first controller to run Start. BuildingItem status checks and Building objects
    /// read it.
    /// </summary>
    public static BuildingController instance;
    //the buildings
    public BuildingItem[] buildings;

    void Start()
    {
        //instance setup
        if (instance == null)
        {
            instance = this;
        }
        // A second controller, such as one in a reloaded scene, removes itself before loading, so
        // only one copy ever reads the save.
        if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        //load any saved building states
        Load();

        //update the building objects after the load
        for(int i = 0; i < buildings.Length; i++)
        {
            // This recalculation is needed because Load passes fromCloudSave false, which restores
            // raw values without deriving durations or payouts.
            buildings[i].SetNewDuration();
            buildings[i].SetNewRUAmount();
            buildings[i].SetNewNanocoreAmount();
        }
    }

    //recalculate all the buildings
    public void RecalcBuildings()
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            buildings[i].SetNewDuration();
            buildings[i].SetNewRUAmount();
            buildings[i].SetNewNanocoreAmount();
        }
    }

    //recalculate specific building
    public void RecalcBuilding(string tag)
    {
        // There is no break, so every item sharing the tag is recalculated, while the getters
        // below stop at the first match.
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                buildings[i].SetNewDuration();
                buildings[i].SetNewRUAmount();
                buildings[i].SetNewNanocoreAmount();
            }
        }
    }

    //ui wants that status string
    public string GetFarmStatusForUIByLevelTag(string level)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].levelTag == level)
            {
                if (buildings[i].nanoFarm)
                {
                    return "Nanocore Farm: <b>" + buildings[i].GetStatusForUI() + "</b> (" + string.Format("{0:N0}", buildings[i].nanoAmount) + " Core)";
                }
                return "RU Farm: <b>" + buildings[i].GetStatusForUI() + "</b> (" + string.Format("{0:N0}", buildings[i].ruAmount) + " RU)";
            }
        }
        // An unknown level gives an empty status line.
        return string.Empty;
    }

    //gets the status of a specific building
    public string GetStatusByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                return buildings[i].GetStatus();
            }
        }

        // An unknown tag reads as DORMANT, so callers treat it as never activated.
        return "DORMANT";
    }

    //returns the amount of nanocore that a specific building will pay out
    public int GetNanocoreAmountByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                return buildings[i].nanoAmount;
            }
        }
        return 0;
    }

    //returns the amount of RU that a specific building will pay out
    public int GetRUAmountByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                return buildings[i].ruAmount;
            }
        }

        return 0;
    }

    //gets the amount of hours left as int for a particular building
    public int GetHoursLeftByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                if (buildings[i].activated)
                {
                    // TotalHours is truncated toward zero. For an inactive building the value is
                    // the full duration instead, for example 82800 seconds gives 23.
                    return ((int)buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(nowTime()).TotalHours);
                }
                return ((int)buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(buildings[i].startTime).TotalHours);
            }
        }

        return 0;
    }

    public DateTime nowTime()
    {
        // Every status, timer and progress value reads the clock through this method.
        return UnbiasedTime.Instance.Now();
    }

    //gets the minutes left as int for a particular building
    public int GetMinutesLeftByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                if (buildings[i].activated) {
                    // Minutes and Seconds are the components of the remaining span, not totals.
                    // For example, 99360 seconds is 27.6 hours, so the hours read 27, the minutes
                    // 36 and the seconds 0.
                    return (buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(nowTime()).Minutes);
                }
                return (buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(buildings[i].startTime).Minutes);

            }
        }

        return 0;
    }

    //gets the seconds left as int for a particular building
    public int GetSecondsLeftByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                if (buildings[i].activated)
                {
                    return (buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(nowTime()).Seconds);
                }
                return (buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Subtract(buildings[i].startTime).Seconds);
            }
        }

        return 0;
    }

    //calculates the progress for a specific building
    public float GetProgressFloatByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag)
            {
                DateTime time = nowTime();
                // This is the elapsed fraction of the duration, for example 11.5 hours into 23
                // gives 0.5. It is not clamped, so the value goes above 1 after the end time.
                return ((float)(time.Ticks - buildings[i].startTime.Ticks) / (float)(buildings[i].startTime.AddSeconds(buildings[i].durationInSeconds).Ticks - buildings[i].startTime.Ticks));
            }
        }

        return 0;
    }

    //player pressed button to collect RU
    public void CollectRUByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++) {
            // Collection only happens when the building is READY; pressing earlier does nothing.
            if(buildings[i].buildingTag == tag && buildings[i].GetStatus() == "READY")
            {
                ShipController.control.AddResources(buildings[i].ruAmount, true);
                // The building stays activated, so the next cycle starts at once. It is recomputed
                // after the use count rises, so the new payout and duration include this use.
                buildings[i].startTime = nowTime();
                buildings[i].timesUsed += 1;
                buildings[i].SetNewDuration();
                buildings[i].SetNewRUAmount();
                buildings[i].SetNewNanocoreAmount();
                // The ship's resources are saved before the building state.
                ShipController.control.Save();
                Save();
                break;
            }
        }
    }

    //player pressed button to collect Nanocore
    public void CollectNanocoreByTag(string tag)
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i].buildingTag == tag && buildings[i].GetStatus() == "READY")
            {
                // The nanocore payout is credited to the lootbox controller's RespawnCores and
                // saved there.
                LootboxController.instance.RespawnCores += buildings[i].nanoAmount;
                buildings[i].startTime = nowTime();
                buildings[i].timesUsed += 1;
                buildings[i].SetNewDuration();
                buildings[i].SetNewRUAmount();
                buildings[i].SetNewNanocoreAmount();
                LootboxController.instance.Save();
                Save();
                break;
            }
        }
    }

    //player turned this building on - this starts the timers
    public void ActivateByTag(string tag)
    {
        for(int i = 0; i < buildings.Length; i++)
        {
            if(buildings[i].buildingTag == tag)
            {
                // This does not check the current status, so calling it again restarts the timer.
                // The duration and payouts come from an earlier recalculation, such as the
                // RecalcBuilding call made when the building GUI opens.
                buildings[i].startTime = nowTime();
                buildings[i].activated = true;
                Save();
                break;
            }
        }
    }

    //Save + Load
    public void Load()
    {
        // No file means a first run, and the buildings keep their inspector values.
        if (File.Exists(ShipController.control.savepath + "/BStats.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new BuildingStateBinder();
            FileStream file = File.Open(ShipController.control.savepath + "/BStats.dat", FileMode.Open);
            BuildingState[] state = null;
            try
            {
                state = (BuildingState[])bf.Deserialize(file);
            }
            catch (Exception)
            {
                // On an unreadable or unexpected file the state is null, so no building state
                // changes.
                state = null;
            }
            file.Close();
            if (state != null)
            {
                LoadBuildingState(state, false);
            }
        }
    }

    public void Save()
    {
        // The state is rebuilt from the live buildings on every save.
        FileStream file = File.Open(ShipController.control.savepath + "/BStats.dat", FileMode.OpenOrCreate);
        BinaryFormatter bf = new BinaryFormatter();
        BuildingState[] state = CurrentBuildingState();
        bf.Serialize(file, state);
        file.Flush();
        file.Close();
    }

    public void LoadBuildingState(BuildingState[] state, bool fromCloudSave)
    {
        //for a full cloudsave load, we should prioritize the play time usage over the json save
        if (fromCloudSave)
        {
            //get all the most recent times first
            for (int i = 0; i < buildings.Length; i++)
            {
                for (int n = 0; n < state.Length; n++)
                {
                    if (buildings[i].buildingTag == state[n].buildingTag)
                    {
                        // For a cloud load, a local start time later than the cloud one wins.
                        if(buildings[i].startTime > state[n].lastActivated)
                        {
                            // This writes into the caller's array, so the caller sees the merged
                            // times too.
                            state[n].lastActivated = buildings[i].startTime;
                        }
                        break;
                    }
                }
            }
        }


        //set all the information we've mined
        for (int i = 0; i < buildings.Length; i++)
        {
            for (int n = 0; n < state.Length; n++)
            {
                // Items with no matching record and records with unknown tags are both left alone.
                if (buildings[i].buildingTag == state[n].buildingTag)
                {
                    buildings[i].activated = state[n].activated;
                    buildings[i].startTime = state[n].lastActivated;
                    buildings[i].timesUsed = state[n].timesUsed;
                    break;
                }
            }
        }

        //recalc the buildings
        if (fromCloudSave)
        {
            // Only the cloud path recalculates here; the local path relies on Start's loop.
            for (int i = 0; i < buildings.Length; i++)
            {
                buildings[i].SetNewDuration();
                buildings[i].SetNewRUAmount();
                buildings[i].SetNewNanocoreAmount();
            }
        }
    }

    public BuildingState[] CurrentBuildingState()
    {
        // The array holds one record per building, in the same order as the buildings.
        BuildingState[] stateObject = new BuildingState[buildings.Length];
        for (int i = 0; i < buildings.Length; i++)
        {
            stateObject[i] = new BuildingState();
            stateObject[i].buildingTag = buildings[i].buildingTag;
            stateObject[i].activated = buildings[i].activated;
            stateObject[i].lastActivated = buildings[i].startTime;
            stateObject[i].timesUsed = buildings[i].timesUsed;
        }
        return stateObject;
    }
}
