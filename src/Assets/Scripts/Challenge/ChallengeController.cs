/*
 * Holds the challenge definitions, tracks the mission being played and saves progress for each
 * mission. A single instance survives scene loads, and when the challenge scene loads it applies
 * the current mission's loadout. InitiateScenario, LoadScenario and ScenarioComplete drive a run
 * by resetting stats, spawning the mission prefab and starting or stopping every ChallengeItem.
 * While a mission is cached, gameplay code feeds UpdateStat; GetScore turns the collected stats
 * into a score and records a new best through SetNewPB, and ApplyReward grants rewards. Progress
 * is written to Chal.dat as an array of ChallengeState records keyed by challenge and mission tag.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Helper;
using UnityEngine.UI;
using Assets.Scripts;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class ChallengeController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; other classes, including ChallengeBase and ChallengeHolder,
    /// reach the controller through this field.
    /// </summary>
    public static ChallengeController instance;

    public ChallengeStat[] stats;
    public ChallengeHolder[] challenges;

    /// <summary>
    /// ChallengeHolder.GetIcon returns the first entry whose type matches, or null when none does.
    /// </summary>
    public TypeIcons[] icons;

    [System.Serializable]
    public struct TypeIcons
    {
        public Sprite icon;
        public ChallengeType type;
    }

    public enum ChallengeType
    {
        Survive,
        Race,
        TimedMining,
        TimedSurvive,
        Boss
    }

    public enum ChallengeMode
    {
        Easy,
        Hard,
        Insane,
        Normal
    }

    public enum ChallengeLevel
    {
        levelnamehere
    }

    public enum ChallengeStatType
    {
        DamageDealt,
        EnemyKills,
        ResourcesGathered,
        TimeTaken,
        TopSpeed,
        DistanceTravelled,
        HullDamage,
        ShieldDamage,
        AverageSpeed
    }

    [System.Serializable]
    public class ChallengeHolder : System.IComparable<ChallengeHolder>
    {
        public string tag;
        public string name;
        public string description;

        public string unlockLevelTag;

        public ChallengeType challengeType;
        public ChallengeMissionHolder[] missions;
        public ChallengeStatType[] stats;

        public int priority;

        public bool isDirty;

        /// <summary>
        /// Orders by ascending priority for SortedChallengeList: priority 2 against 5 gives -3, so
        /// the priority-2 challenge sorts first.
        /// </summary>
        public int CompareTo(ChallengeHolder other)
        {
            return priority - other.priority;
        }

        public Sprite GetIcon()
        {
            for(int i = 0; i < ChallengeController.instance.icons.Length; i++)
            {
                if(ChallengeController.instance.icons[i].type == challengeType)
                {
                    return ChallengeController.instance.icons[i].icon;
                }
            }

            return null;
       }

        /// <summary>
        /// Returns the first mission with the given mode, or null when no mission has it.
        /// </summary>
        public ChallengeMissionHolder GetMission(ChallengeMode mode)
        {
            for(int i = 0; i < missions.Length; i++)
            {
                if(missions[i].mode == mode)
                {
                    return missions[i];
                }
            }
            return null;
        }

        public ChallengeMissionHolder GetMission(string tag)
        {
            for(int i = 0; i < missions.Length; i++)
            {
                if(missions[i].tag == tag)
                {
                    return missions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A missing mission counts as not complete.
        /// </summary>
        public bool GetMissionComplete(ChallengeMode mode)
        {
            ChallengeMissionHolder mission = GetMission(mode);
            if(mission == null)
            {
                return false;
            }
            else
            {
                return mission.completed;
            }
        }

        public bool GetMissionComplete(string tag)
        {
            ChallengeMissionHolder mission = GetMission(tag);
            if (mission == null)
            {
                return false;
            }
            else
            {
                return mission.completed;
            }
        }

        /// <summary>
        /// A missing mission reports as unlocked (false). Otherwise the mission stays locked until
        /// ShipController reports its unlockLevelTag as unlocked.
        /// </summary>
        public bool GetMissionLocked(ChallengeMode mode)
        {
            ChallengeMissionHolder mission = GetMission(mode);
            if (mission == null)
            {
                return false;
            }
            else
            {
                return !ShipController.control.IsLevelUnlocked(mission.unlockLevelTag);
            }
        }

        public bool GetMissionLocked(string mode)
        {
            ChallengeMissionHolder mission = GetMission(mode);
            if (mission == null)
            {
                return false;
            }
            else
            {
                return !ShipController.control.IsLevelUnlocked(mission.unlockLevelTag);
            }
        }
    }

    [System.Serializable]
    public class ChallengeState
    {
        public string combotag;
        public bool completed;
        public bool isDirty;
        public int attempts;
        public float scoreAchieved;
    }

    [System.Serializable]
    public class ChallengeMissionHolder
    {
        public string tag;
        public string name;

        public ChallengeMode mode;

        public string description;
        public string rules;

        public LoadoutPack loadout;

        public int attempts;

        [Header("Score")]
        public float scorePerKill = 1000;

        public float scoreTimeMultiplier = 100;
        /// <summary>
        /// Only runs that finish faster than this ceiling earn time points.
        /// </summary>
        public float scoreTimeCeiling = 60;

        public float scoreDistanceMultiplier = 2;

        public float scoreAverageSpeedMultiplier = 10;

        public float scoreDamageMultiplier = 0.1f;

        public float scoreResourcesMultiplier = 0.001f;

        public float scoreHullDamageMultiplier = -0.1f;
        public float scoreShieldDamageMultiplier = 0.001f;

        public float score;
        /// <summary>
        /// Best score so far; it is saved and restored through ChallengeState.
        /// </summary>
        public float scoreAchieved;

        public bool completed;
        public bool hasReward;
        public bool recurringReward;

        public int RUReward;
        public int NanoReward;
        public int LootboxReward;

        public string unlockLevelTag;
        
        public RewardItem[] rewardItems;

        public string[] hints;

        /// <summary>
        /// Run totals, added to by ChallengeController.UpdateStat and zeroed by ResetStats.
        /// </summary>
        [Header("Stats")]
        public int enemyKills;
        public float timeTaken;
        public int damageDealt;
        public int resourcesGathered;
        public int topSpeed;
        public float distanceTravelled;
        public long hullDamage;
        public long shieldDamage;

        /// <summary>
        /// Sums the weighted terms into score. With the default weights: 3 kills give 3000; 40
        /// against the 60 ceiling gives 20 × 100 = 2000; 500 distance gives 1000, and the average
        /// speed of 12.5 adds 125; 2000 damage adds 200; 1000 resources add 1; 300 hull damage
        /// subtracts 30; 100 shield damage adds 0.1. The total is 6296.1.
        /// </summary>
        public float GetScore()
        {
            score = 0;
            score += scorePerKill * enemyKills;

            // The time term is added only below the ceiling, so a slower run gets zero here
            // instead of a negative term.
            if (timeTaken < scoreTimeCeiling)
            {
                score += (scoreTimeCeiling - timeTaken) * scoreTimeMultiplier;
            }

            score += distanceTravelled * scoreDistanceMultiplier;
            score += (distanceTravelled / timeTaken) * scoreAverageSpeedMultiplier;

            score += damageDealt * scoreDamageMultiplier;

            score += resourcesGathered * scoreResourcesMultiplier;
            score += hullDamage * scoreHullDamageMultiplier;
            score += shieldDamage * scoreShieldDamageMultiplier;

            Debug.Log("Making score (" + score + "). Kills: " + scorePerKill * enemyKills + ", time taken: " + (scoreTimeCeiling - timeTaken) * scoreTimeMultiplier + ", distance: " +
                distanceTravelled* scoreDistanceMultiplier + ", avg speed: " + (distanceTravelled / timeTaken) * scoreAverageSpeedMultiplier + ", damage dealt: " + damageDealt * scoreDamageMultiplier + 
                ", resources: " + resourcesGathered * scoreResourcesMultiplier + ", hull damage: " + hullDamage * scoreHullDamageMultiplier + ", shield damage: " + shieldDamage * scoreShieldDamageMultiplier);

            // Beating the stored best calls SetNewPB, which acts only when this is the
            // controller's current mission and then saves to disk.
            if(score > scoreAchieved)
            {
                ChallengeController.instance.SetNewPB(this);
            }

            return score;
        }

        public void ResetStats()
        {
            enemyKills = 0;
            timeTaken = 0;
            damageDealt = 0;
            resourcesGathered = 0;
            topSpeed = 0;
            distanceTravelled = 0;
            hullDamage = 0;
            shieldDamage = 0;
        }

        /// <summary>
        /// Formats one stat for display. For TimeTaken, statValType 1 uses NiceMinutes and any
        /// other value uses NiceSeconds, both after truncating to an int.
        /// </summary>
        public string GetStat(ChallengeStatType tag, int statValType = 1)
        {
            switch(tag)
            {
                case ChallengeStatType.EnemyKills:
                    return StarText.NiceFloat(enemyKills);
                case ChallengeStatType.TimeTaken:
                    //mission complete time
                    if (statValType == 1)
                    {
                        return StarText.NiceMinutes((int)timeTaken);
                    }
                    //pb time
                    else
                    {
                        return StarText.NiceSeconds((int)timeTaken);
                    }
                case ChallengeStatType.DamageDealt:
                    return StarText.NiceFloat(damageDealt);
                case ChallengeStatType.ResourcesGathered:
                    return StarText.NiceFloat(resourcesGathered);
                case ChallengeStatType.TopSpeed:
                    return StarText.NiceFloat(topSpeed);
                case ChallengeStatType.DistanceTravelled:
                    // Distance is divided by 1000 before formatting, so 2500 shows as 2.5.
                    return StarText.NiceFloat(distanceTravelled / 1000);
                case ChallengeStatType.HullDamage:
                    return StarText.NiceFloat(hullDamage);
                case ChallengeStatType.ShieldDamage:
                    return StarText.NiceFloat(shieldDamage);
                case ChallengeStatType.AverageSpeed:
                    // Average speed is not stored; it is worked out here as distance over time.
                    return StarText.NiceFloat((distanceTravelled/timeTaken));

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds a text list of rewards. Single-line mode joins entries with spaces and lists only
        /// positive currency amounts. Multi-line mode puts a dash before each entry and lists any
        /// nonzero amount. Item names come from ShipController's weapon upgrade data.
        /// </summary>
        public string RewardReadout(bool singleLine = true)
        {
            string rr = string.Empty;
            int i;

            if(singleLine)
            {
                if (RUReward > 0)
                {
                    rr += StarText.RUText(RUReward) + " ";
                }

                if (NanoReward > 0)
                {
                    rr += StarText.NanoText(NanoReward) + " ";
                }

                if (LootboxReward > 0)
                {
                    rr += StarText.LootboxText(LootboxReward) + " ";
                }

                for(i = 0; i < rewardItems.Length; i++)
                {
                    rr += rewardItems[i].amount + "x " + ShipController.control.GetWeaponUpgradeData(rewardItems[i].weapon).friendlyName + " ";
                }
            }
            else
            {
                if (RUReward != 0)
                {
                    rr += "- " + StarText.RUText(RUReward) + "\n";
                }

                if (NanoReward != 0)
                {
                    rr += "- " + StarText.NanoText(NanoReward) + "\n";
                }

                if (LootboxReward != 0)
                {
                    rr += "- " + StarText.LootboxText(LootboxReward) + "\n";
                }

                for (i = 0; i < rewardItems.Length; i++)
                {
                    rr +="- " + rewardItems[i].amount + "x " + ShipController.control.GetWeaponUpgradeData(rewardItems[i].weapon).friendlyName + "\n";
                }
            }

            return rr;
        }

        public string Status()
        {
            if(completed)
            {
                return "COMPLETE";
            }
            else
            {
                return "INCOMPLETE";
            }
        }
    }

    [System.Serializable]
    public class RewardItem
    {
        public WeaponType weapon;
        public int amount;
    }

    [System.Serializable]
    public class ChallengeStat
    {
        public ChallengeStatType tag;
        public string label;
        public string valueTemplate;
    }

    /// <summary>
    /// Allows deserialization of only ChallengeState and ChallengeState[]. Any other type name
    /// throws, which Load catches and treats as an unreadable save.
    /// </summary>
    private sealed class ChallengeStateBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(ChallengeState[]).FullName)
            {
                return typeof(ChallengeState[]);
            }

            if (typeName == typeof(ChallengeState).FullName)
            {
                return typeof(ChallengeState);
            }

            throw new SerializationException("Unexpected type in challenge save: " + typeName);
        }
    }

    /// <summary>
    /// Together these resolve currentMission and name the Resources prefab that LoadScenario
    /// spawns.
    /// </summary>
    public string currentChallengeTag = string.Empty;
    public string currentMissionTag = string.Empty;

    /// <summary>
    /// Real-time pause between spawned items, used here and by ChallengeBase. RestartScenario sets
    /// it to 0, and nothing in this class sets it back.
    /// </summary>
    public float loadWaitTime = 0.30f;

    /// <summary>
    /// Seconds elapsed while activeMission is true; InitiateScenario resets it.
    /// </summary>
    public float counter;
    public bool activeMission = false;
    public bool insideChallenge = false;

    /// <summary>
    /// Filled lazily by GetCurrentMission. UpdateStat, ResetStats and the attempts counter use this
    /// field directly, so they do nothing while it is null.
    /// </summary>
    private ChallengeMissionHolder currentMission;
    /// <summary>
    /// Looked up lazily with FindObjectOfType by the methods that need it.
    /// </summary>
    private ChallengeModeGUI challengeGUI;

    /// <summary>
    /// Only the first instance registers, handles scene loading and loads saved progress; any other
    /// instance destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            WeaponControl wc = FindObjectOfType<WeaponControl>();

            //if we are in the challenge mode scene on start
            if (wc != null && wc.isChallengeMode)
            {
                OnLevelLoaded("challenge");
            }
            //if game starts on a real level, we need to wait until the challenge mode scenes are loaded
            else
            {
                // From here on, each scene load is passed to OnLevelLoaded by scene name.
                SceneManager.sceneLoaded += OnLevelLoaded;
            }

            // Runs once, when the instance first registers, so challenge data is restored from
            // disk a single time.
            Load();
        }

        if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (activeMission)
        {
            // Both counter and the mission's TimeTaken grow by Time.deltaTime each frame while the
            // mission runs.
            counter += Time.deltaTime;

            UpdateStat(ChallengeStatType.TimeTaken, Time.deltaTime);
        }
    }

    private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("level loaded " + scene.name);
        OnLevelLoaded(scene.name);
    }

    /// <summary>
    /// Entering the scene named challenge applies the mission's loadout without inventory checks.
    /// It then rebuilds ship defaults, hardpoint data and subsystems, in that order, and shows the
    /// challenge GUI if one is found. Any other scene only clears insideChallenge.
    /// </summary>
    private void OnLevelLoaded(string scenename)
    {
        if (scenename == "challenge")
        {
            // Must be cleared before GetCurrentMission runs below; otherwise a mission cached from
            // an earlier run would be reused instead of being resolved from the current tags.
            currentMission = null;
            insideChallenge = true;

            //load loadout
            Loadout l = new Loadout();
            l.SetLoadoutCompleteNoInventoryCheck(GetCurrentMission().loadout);
            ShipController.control.SetShipDefaults();
            WeaponControl.weaponcontrol.ReloadHardPointData();
            SubsystemLoader.instance.LoadSubsystems();

            //search for our our challenge activation button
            if (challengeGUI == null)
            {
                challengeGUI = FindObjectOfType<ChallengeModeGUI>();
            }

            //if it exists, make sure its active
            if (challengeGUI != null)
            {
                challengeGUI.challengeModeGUI.SetActive(true);
            }
        }
        else
        {
            insideChallenge = false;
        }
    }

    private void SetLoadoutCrap()
    {
        Loadout l = new Loadout();
        l.SetLoadoutCompleteNoInventoryCheck(GetCurrentMission().loadout);
        ShipController.control.SetShipDefaults();
    }


    /// <summary>
    /// Adds value to the current mission's stat. Integer stats truncate, so 2.9 damage adds 2.
    /// TopSpeed keeps the larger of its current value and the truncated input, so 40 against 37.8
    /// stays 40. Without a cached mission the call is ignored.
    /// </summary>
    public void UpdateStat(ChallengeStatType tag, float value)
    {
        if (currentMission != null)
        {
            switch(tag)
            {
                case ChallengeStatType.DamageDealt:
                    currentMission.damageDealt += (int)value;
                    break;
                case ChallengeStatType.DistanceTravelled:
                    currentMission.distanceTravelled += value;
                    break;
                case ChallengeStatType.EnemyKills:
                    currentMission.enemyKills += (int)value;
                    break;
                case ChallengeStatType.ResourcesGathered:
                    currentMission.resourcesGathered += (int)value;
                    break;
                case ChallengeStatType.TimeTaken:
                    currentMission.timeTaken += value;
                    break;
                case ChallengeStatType.TopSpeed:
                    if(currentMission.topSpeed < (int)value)
                    {
                        currentMission.topSpeed = (int)value;
                    }
                    break;
                case ChallengeStatType.HullDamage:
                    currentMission.hullDamage += (int)value;
                    break;
                case ChallengeStatType.ShieldDamage:
                    currentMission.shieldDamage += (int)value;
                    break;
            }
        }
    }

    public void UpdateStat(ChallengeStatType tag, int value)
    {
        // Forwards to the float overload so both overloads share one switch.
        UpdateStat(tag, (float)value);
    }

    public ChallengeHolder GetCurrentChallenge()
    {
        return GetChallengeByTag(currentChallengeTag);
    }

    /// <summary>
    /// Returns null when the tags match no mission, and the lookup is tried again on the next call.
    /// </summary>
    public ChallengeMissionHolder GetCurrentMission()
    {
        if(currentMission == null)
        {
            currentMission = GetMissionByTag(currentChallengeTag, currentMissionTag);
        }

        return currentMission;
    }

    /// <summary>
    /// Linear search that returns the first challenge with a matching tag, or null.
    /// </summary>
    public ChallengeHolder GetChallengeByTag(string challengeTag)
    {
        for(int i = 0; i < challenges.Length; i++)
        {
            if(challenges[i].tag == challengeTag)
            {
                return challenges[i];
            }
        }

        return null;
    }



    /// <summary>
    /// Returns null when either the challenge tag or the mission tag has no match.
    /// </summary>
    public ChallengeMissionHolder GetMissionByTag(string challengeTag, string missiongTag)
    {
        ChallengeHolder challenge = GetChallengeByTag(challengeTag);

        if(challenge == null)
        {
            return null;
        }

        for(int i = 0; i < challenge.missions.Length; i++)
        {
            if(challenge.missions[i].tag == missiongTag)
            {
                return challenge.missions[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sorts a copy, leaving the challenges array in its configured order;
    /// ChallengeHolder.CompareTo sets the order.
    /// </summary>
    public List<ChallengeHolder> SortedChallengeList()
    {
        List<ChallengeHolder> l = new List<ChallengeHolder>(challenges);
        l.Sort();

        return l;
    }

    public ChallengeStat GetStat(ChallengeStatType type)
    {
        for(int i = 0; i < stats.Length; i++)
        {
            if(stats[i].tag == type)
            {
                return stats[i];
            }
        }

        return null;
    }

    //save challenge
    public void Save()
    {
        // Serializes the array from CurrentChallengeState with BinaryFormatter into Chal.dat under
        // ShipController's savepath, the same path Load reads.
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(ShipController.control.savepath + "/Chal.dat", FileMode.OpenOrCreate);

        ChallengeState[] state = CurrentChallengeState();

        bf.Serialize(file, state);
        file.Flush();
        file.Close();
    }

    /// <summary>
    /// Flattens every challenge's missions into one record each. A challenge tagged ast with Easy
    /// and Normal missions yields ast^Easy and ast^Normal, and both carry the challenge's isDirty
    /// flag.
    /// </summary>
    public ChallengeState[] CurrentChallengeState()
    {
        List<ChallengeState> states = new List<ChallengeState>();

        for(int i = 0; i < challenges.Length; i++)
        {
            for (int j = 0; j < challenges[i].missions.Length; j++)
            {
                ChallengeState state = new ChallengeState();

                state.combotag = challenges[i].tag + "^" + challenges[i].missions[j].tag;
                state.completed = challenges[i].missions[j].completed;
                state.attempts = challenges[i].missions[j].attempts;
                state.isDirty = challenges[i].isDirty;
                state.scoreAchieved = challenges[i].missions[j].scoreAchieved;

                states.Add(state);
            }
        }
            return states.ToArray();
    }

    //load
    public void LoadChallengeState(ChallengeState[] state)
    {
        if (state != null)
        {
            for (int i = 0; i < state.Length; i++)
            {
                // Splits the combotag back into challenge and mission tags; records whose tags
                // match no mission are skipped.
                string[] lookup = state[i].combotag.Split('^');

                ChallengeMissionHolder mission = GetMissionByTag(lookup[0], lookup[1]);
                ChallengeHolder challenge = GetChallengeByTag(lookup[0]);

                if (mission != null)
                {
                    // Loading can only set isDirty, never clear it, so a challenge stays dirty if
                    // any of its saved records was dirty.
                    if(challenge != null && state[i].isDirty == true)
                    {
                        challenge.isDirty = true;
                    }

                    mission.completed = state[i].completed;
                    mission.scoreAchieved = state[i].scoreAchieved;
                    mission.attempts = state[i].attempts;
                }
            }
        }
    }

    //load
    public void Load()
    {
        // Without a save file, the configured defaults stay in place.
        if (File.Exists(ShipController.control.savepath + "/Chal.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new ChallengeStateBinder();
            FileStream file = File.Open(ShipController.control.savepath + "/Chal.dat", FileMode.Open);

            ChallengeState[] loadedChallengeState = null;
            // A failed or rejected deserialization is handled the same as having no save.
            try
            {
                loadedChallengeState = (ChallengeState[])bf.Deserialize(file);
            }
            catch (Exception)
            {
                loadedChallengeState = null;
            }
            file.Close();


            if (loadedChallengeState != null)
            {
                LoadChallengeState(loadedChallengeState);
            }
        }
    }

    /// <summary>
    /// Each GUI forwarder like this one looks up the GUI when it is not cached and does nothing
    /// when no GUI exists.
    /// </summary>
    public void SetIncomingWaveMessage()
    {
        if(challengeGUI == null)
        {
            challengeGUI = FindObjectOfType<ChallengeModeGUI>();
        }

        if (challengeGUI != null)
        {
            challengeGUI.SetIncomingWaveMessage();
        }
    }

    public void SetCheckpointReachedMessage()
    {
        if (challengeGUI == null)
        {
            challengeGUI = FindObjectOfType<ChallengeModeGUI>();
        }

        if (challengeGUI != null)
        {
            challengeGUI.SetCheckpointReachedMessage();
        }
    }

    /// <summary>
    /// Starts a run. It shows the loader, moves the ship to the origin, zeroes counter and
    /// schedules the stat reset 0.1 seconds later. It then marks the mission active, counts an
    /// attempt only if a mission is already cached, pauses quietly and hands over to LoadScenario.
    /// </summary>
    public void InitiateScenario()
    {
        EnableLoader();

        SetStaticShipObject.shipTransformCache.position = Vector3.zero;

        //reset stats
        counter = 0;
        Invoke(nameof(ResetStats), 0.1f);

        //turn them on
        activeMission = true;

        if (currentMission != null)
        currentMission.attempts++;

        //pause
        PauseMenu.pause.PauseQuietly();
        StartCoroutine(LoadScenario());
    }

    /// <summary>
    /// Waits one frame before searching for the spawn point. The prefab at
    /// Challenge/&lt;challengeTag&gt;^&lt;missionTag&gt; is spawned under it only while
    /// challengeLoaded is false, so restarts reuse the spawned objects. Each ChallengeItem then
    /// starts after a WaitForSecondsRealtime of loadWaitTime, which does not depend on
    /// Time.timeScale.
    /// </summary>
    IEnumerator LoadScenario()
    {
        yield return null;
        ChallengeModeHelper spawnPoint = FindObjectOfType<ChallengeModeHelper>();

        if(spawnPoint.challengeLoaded == false)
        {
            GameObject challengeToLoad = (GameObject)Resources.Load("Challenge/" + currentChallengeTag + "^" + currentMissionTag);
            Instantiate(challengeToLoad, spawnPoint.transform);

            spawnPoint.challengeLoaded = true;
        }

        TimerDefeat timerDefeat = spawnPoint.GetComponentInChildren<TimerDefeat>();

        

        ChallengeItem[] cis = FindObjectsOfType<ChallengeItem>();

        for(int i = 0; i < cis.Length; i++)
        {
            yield return new WaitForSecondsRealtime(loadWaitTime);
            cis[i].StartChallenge();
        }

        // Finally, each subsystem button under the GUI report rechecks its charge.
        SubSystemButton[] subbies = GuiController.report.GetComponentsInChildren<SubSystemButton>();

        foreach (SubSystemButton c in subbies)
        {
           c.CheckCharged();
        }
    }

    /// <summary>
    /// Turns off the launch button and shows the loader. Unlike this method, DisableLoader reverses
    /// both steps without searching for a GUI that is not cached.
    /// </summary>
    public void EnableLoader()
    {
        //disable the start button
        if (challengeGUI == null)
        {
            challengeGUI = FindObjectOfType<ChallengeModeGUI>();
        }

        if (challengeGUI != null)
        {
            challengeGUI.DisableLaunch();
            challengeGUI.EnableLoader();
        }
    }

    public void DisableLoader()
    {
        //enable the start button
        if (challengeGUI != null)
        {
            challengeGUI.DisableLoader();
            challengeGUI.EnableLaunch();
        }
    }

    /// <summary>
    /// Invoked by name from InitiateScenario; it does nothing when no mission is cached.
    /// </summary>
    void ResetStats()
    {
        if (currentMission != null)
        {
            currentMission.ResetStats();
        }
    }

    /// <summary>
    /// Resets ship defaults and every ChallengeItem, and completes the player's respawn, before
    /// starting a fresh run through InitiateScenario. Setting loadWaitTime to 0 first removes the
    /// delays from LoadScenario and from any ChallengeBase spawning that reads it.
    /// </summary>
    public void RestartScenario()
    {
        loadWaitTime = 0;

        ShipController.control.SetShipDefaults();

        ChallengeItem[] cis = FindObjectsOfType<ChallengeItem>();

        for (int i = 0; i < cis.Length; i++)
        {
            cis[i].ResetChallenge();
        }

        PlayerDiedAnimation playerdied = SetStaticShipObject.ship.GetComponent<PlayerDiedAnimation>();

        playerdied.CompleteRURespawn();

        InitiateScenario();
    }

    /// <summary>
    /// Only the cached current mission can record a best. It copies the score just computed, marks
    /// the challenge dirty and saves at once.
    /// </summary>
    public void SetNewPB(ChallengeMissionHolder mission)
    {
        if(currentMission != null && currentMission == mission)
        {
            currentMission.scoreAchieved = currentMission.score;
            GetCurrentChallenge().isDirty = true;
            Save();
        }
    }

    /// <summary>
    /// A completed mission pays again only when recurringReward is set. Completion is recorded and
    /// saved before the hasReward check, so a mission without rewards still becomes complete.
    /// </summary>
    public void ApplyReward(ChallengeMissionHolder mission)
    {
        //if we have completed it already and we don't have recurring rewards - stop
        if(mission.completed == true && mission.recurringReward == false)
        {
            return;
        }
         
        mission.completed = true;
        Save();

        //if the reward is empty - stop
        if (mission.hasReward == false)
        {
            return;
        }

        //give resources
        ShipController.control.Resources += mission.RUReward;

        ShipData sd = new ShipData();
        ShipController.ControlState state = sd.FileLoadShipControlState();
        state.resources += mission.RUReward;
        sd.SaveShipControlState(state);

        //give nanosite cores
        LootboxController.instance.RespawnCores += mission.NanoReward;
        LootboxController.instance.Save();

        //weapons we need to give
       for(int i = 0; i < mission.rewardItems.Length; i++)
        {
            // Each reward item is added amount times, so an amount of 3 adds three inventory
            // entries before the inventory state is saved.
            for(int j = 0; j < mission.rewardItems[i].amount; j++)
            {
                InventoryController.AddInventoryItem(mission.rewardItems[i].weapon);
            }
        }

        //save inventory
        ShipController.InventoryState[] iss = ShipController.control.CurrentInventoryState();
        sd.SaveInventoryState(iss);
    }

    
    /// <summary>
    /// Stops every ChallengeItem and reports the result to the GUI, searching for the GUI when none
    /// is cached. activeMission is left unchanged; StopScenario clears it.
    /// </summary>
    public void ScenarioComplete(bool win)
    {
        ChallengeItem[] cis = FindObjectsOfType<ChallengeItem>();

        for (int i = 0; i < cis.Length; i++)
        {
            cis[i].StopChallenge();
        }

        if(challengeGUI != null)
        {
            challengeGUI.FinishedChallenge(win);
        }
        else
        {
            ChallengeModeGUI gui = FindObjectOfType<ChallengeModeGUI>();
            gui.FinishedChallenge(win);
        }
    }

    public void StopScenario()
    {
        //turn them off
        activeMission = false;
    }

    /// <summary>
    /// Clears the dirty flag set by SetNewPB or loaded from the save; this method does not save the
    /// change.
    /// </summary>
    public void CleanChallenge(string tag)
    {
        GetChallengeByTag(tag).isDirty = false;
    }

    /// <summary>
    /// Returns the best score as text. The mode tag Total sums the best scores of the missions
    /// tagged Easy, Normal and Insane, so 1200 + 800 + 0 gives 2000.
    /// </summary>
    public string GetScore(string challengeTag, string modeTag)
    {
        if(modeTag == "Total")
        {
            float s = 0;

            s += GetMissionByTag(challengeTag, "Easy").scoreAchieved;
            s += GetMissionByTag(challengeTag, "Normal").scoreAchieved;
            s += GetMissionByTag(challengeTag, "Insane").scoreAchieved;

            return s.ToString();
        }

        return GetMissionByTag(challengeTag, modeTag).scoreAchieved.ToString();
    }

    public void ShowPopupTimer(float time)
    {
        if (challengeGUI == null)
        {
            challengeGUI = FindObjectOfType<ChallengeModeGUI>();
        }

        if (challengeGUI != null)
        {
            challengeGUI.ShowPopupTimer(time);
        }
    }
}
