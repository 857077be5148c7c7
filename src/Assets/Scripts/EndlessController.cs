/*
 * Runs the endless wave mode as one persistent MonoBehaviour that other code reaches through the
 * static instance field. StartEndless sets up the difficulty variables, builds a wave with
 * CreateNextWave and arms its spawn timers. Update then starts each item's spawn on an unscaled
 * timer and moves nextWave into currentWave once every item has spawned and the GUI allows it.
 * Every eighth frame it updates the timer and checks whether all items are dead; a cleared wave
 * adds its rewards and score, raises danger and rewards, saves, and builds and spawns the next
 * wave at once. The cash-out methods pay the run totals, optionally minus the death fee, and
 * record personal bests for each difficulty, all persisted through ECSaveData in a binary file.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class EndlessController : MonoBehaviour {
    /// <summary>
    /// Serializable snapshot that Save writes and Load reads. Its fields mirror the controller
    /// fields of the same names and are copied one by one in GetSaveData and LoadECState, so a
    /// field added here must be added to both methods or it will never be stored or restored.
    /// </summary>
    [Serializable]
    public class ECSaveData {
        public DateTime boostedTime;

        public EndlessMultiplier activeMulti;

        /// <summary>
        /// Each difficulty keeps seven personal-best fields. SavePBs sets the Dirty flag to true
        /// when it stores a new best, and ClearPersonalBests sets it back to false.
        /// </summary>
        public bool pbEasyDirty = false;
        public int pbEasyWaves = 0;
        public long pbEasyRU = 0;
        public int pbEasyLB = 0;
        public long pbEasyScore = 0;
        public int pbEasyRetries = 0;
        public string pbEasyMultiplier = string.Empty;

        public bool pbNormalDirty = false;
        public int pbNormalWaves = 0;
        public long pbNormalRU = 0;
        public int pbNormalLB = 0;
        public long pbNormalScore = 0;
        public int pbNormalRetries = 0;
        public string pbNormalMultiplier = string.Empty;

        public bool pbInsaneDirty = false;
        public int pbInsaneWaves = 0;
        public long pbInsaneRU = 0;
        public int pbInsaneLB = 0;
        public long pbInsaneScore = 0;
        public int pbInsaneRetries = 0;
        public string pbInsaneMultiplier = string.Empty;

        public bool pbHardcoreDirty = false;
        public int pbHardcoreWaves = 0;
        public long pbHardcoreRU = 0;
        public int pbHardcoreLB = 0;
        public long pbHardcoreScore = 0;
        public int pbHardcoreRetries = 0;
        public string pbHardcoreMultiplier = string.Empty;

        /// <summary>
        /// Totals of the run in progress. They are saved after every cleared wave, so they survive
        /// a reload together with cashedOut.
        /// </summary>
        public float totalRewardRU;
        public float totalRewardLB;
        public int completedWaves = 0;
        public float deathFee = 0f;
        public bool cashedOut = true;
    }

    /// <summary>
    /// Every Arrow in the scene when StartEndless ran. Only the ones without a target are copied
    /// into availableArrows, which ManageArrows uses as its pool.
    /// </summary>
    private Arrow[] sceneArrows;


    [Header("Multi setups")]
    public EndlessMultiplier[] multiplierList;
    /// <summary>
    /// The selected multiplier preset. Start falls back to the first entry flagged defaultMulti, or
    /// to index 0, when the loaded preset has an empty description.
    /// </summary>
    public EndlessMultiplier activeMulti;
    [Header("Arrow setups")]
    public List<Arrow> availableArrows = new List<Arrow>();

    [Header("Boost setup")]
    public bool isBoosted = false;
    public DateTime boostedTime;
    /// <summary>
    /// Boost length in seconds, counted from boostedTime; 3600 gives one hour.
    /// </summary>
    public int boostDuration = 3600;
    public float boostTimerMulti = 2f;
    public float boostRewardMulti = 2f;
    /// <summary>
    /// CheckBoosted copies boostTimerMulti and boostRewardMulti into these only while a boost is
    /// running, and otherwise they stay at 1. InitiateDifficultyVariables multiplies them into
    /// timeMulti and rewardMulti, so a boost only affects runs started after CheckBoosted has seen
    /// it.
    /// </summary>
    private float boostTimerMultiActive = 1f;
    private float boostRewardMultiActive = 1f;

    /// <summary>
    /// Each difficulty block follows the same scheme. Fees are fractions, clamped to 0..1 after the
    /// preset multiplier is applied. The danger rating starts at the starting value and grows each
    /// wave by an increment that itself compounds by the Multi fraction. A NanocoreWaveCount of 0
    /// turns nanocore rewards off. The SectorRequirement is the level key passed to ShipController
    /// to gate the mode.
    /// </summary>
    [Header("Easy Difficulty setup")]
    public float easyScoreMulti = 1f;
    public float easyRetryFee = 0.2f;
    public float easyDeathFee = 0.5f;
    public float easyStartingDangerRating = 50f;
    public float easyDangerRatingWaveIncrease = 5f;
    public float easyDangerRatingWaveIncreaseMulti = 0.05f;
    public bool easyAllowRespawn = true;
    public int easyStartingRewardRU = 100000;
    public int easyStartingRewardLB = 100;
    public int easyNanocoreWaveCount = 0;
    public float easyRewardIncreaseRU = 0.1f;
    public float easyRewardIncreaseLB = 0.05f;
    public string easySectorRequirement = "levelFive";

    [Header("Normal Difficulty setup")]
    public float normalScoreMulti = 2f;
    public float normalRetryFee = 0.5f;
    public float normalDeathFee = 0.7f;
    public float normalStartingDangerRating = 200f;
    public float normalDangerRatingWaveIncrease = 20f;
    public float normalDangerRatingWaveIncreaseMulti = 0.05f;
    public bool normalAllowRespawn = true;
    public int normalStartingRewardRU = 250000;
    public int normalStartingRewardLB = 200;
    public int normalNanocoreWaveCount = 0;
    public float normalRewardIncreaseRU = 0.15f;
    public float normalRewardIncreaseLB = 0.1f;
    public string normalSectorRequirement = "levelTen";

    [Header("Insane Difficulty setup")]
    public float insaneScoreMulti = 3f;
    public float insaneRetryFee = 1f;
    public float insaneDeathFee = 0.7f;
    public float insaneStartingDangerRating = 500f;
    public float insaneDangerRatingWaveIncrease = 50f;
    public float insaneDangerRatingWaveIncreaseMulti = 0.05f;
    public bool insaneAllowRespawn = false;
    public int insaneStartingRewardRU = 1000000;
    public int insaneStartingRewardLB = 400;
    public int insaneNanocoreWaveCount = 25;
    public float insaneRewardIncreaseRU = 0.2f;
    public float insaneRewardIncreaseLB = 0.2f;
    public string insaneSectorRequirement = "levelSixteen";

    [Header("Hardcore Difficulty setup")]
    public float hardcoreScoreMulti = 1f;
    public float hardcoreRetryFee = 1f;
    public float hardcoreDeathFee = 0.75f;
    public float hardcoreStartingDangerRating = 500f;
    public float hardcoreDangerRatingWaveIncrease = 50f;
    public float hardcoreDangerRatingWaveIncreaseMulti = 0.05f;
    public bool hardcoreAllowRespawn = false;
    public int hardcoreStartingRewardRU = 1500000;
    public int hardcoreStartingRewardLB = 500;
    public int hardcoreNanocoreWaveCount = 0;
    public float hardcoreRewardIncreaseRU = 0.25f;
    public float hardcoreRewardIncreaseLB = 0.25f;
    public string hardcoreSectorRequirement = "levelSixteen";

    [Header("Giant wave item list")]
    public bool debugging = false;
    public EndlessWaveItem[] waveItemList;

    [Header("Giant wave badge list")]
    public EndlessWaveBadge[] waveBadgeList;

    [Header("Personal bests")]
    public bool pbEasyDirty = false;
    public int pbEasyWaves = 0;
    public long pbEasyRU = 0;
    public int pbEasyLB = 0;
    public long pbEasyScore = 0;
    public int pbEasyRetries = 0;
    public string pbEasyMultiplier = string.Empty;

    public bool pbNormalDirty = false;
    public int pbNormalWaves = 0;
    public long pbNormalRU = 0;
    public int pbNormalLB = 0;
    public long pbNormalScore = 0;
    public int pbNormalRetries = 0;
    public string pbNormalMultiplier = string.Empty;

    public bool pbInsaneDirty = false;
    public int pbInsaneWaves = 0;
    public long pbInsaneRU = 0;
    public int pbInsaneLB = 0;
    public long pbInsaneScore = 0;
    public int pbInsaneRetries = 0;
    public string pbInsaneMultiplier = string.Empty;

    public bool pbHardcoreDirty = false;
    public int pbHardcoreWaves = 0;
    public long pbHardcoreRU = 0;
    public int pbHardcoreLB = 0;
    public long pbHardcoreScore = 0;
    public int pbHardcoreRetries = 0;
    public string pbHardcoreMultiplier = string.Empty;

    [Header("Current level bits")]
    public bool insideEndless = false;
    public string endlessType;

    public EndlessWave currentWave;
    public EndlessWave nextWave;

    /// <summary>
    /// Budget for a wave's summed performance rating. CreateNextWave stops adding items once the
    /// wave reaches this value divided by 1.1, and FilterWaveItems drops items whose base rating
    /// does not fit in what is left.
    /// </summary>
    public float performanceRating = 100f;
    public int waveNumber = 1;
    public bool respawnAllowed = true;

    public float scoreMulti = 1f;
    public string currentMultiplier = string.Empty;

    /// <summary>
    /// Reward values captured at the end of InitiateDifficultyVariables. The per-wave increases in
    /// Update are computed from these rather than from the current values, so rewards grow by the
    /// same step every wave.
    /// </summary>
    public float startingRewardRU = 0;
    public float startingRewardLB = 0;

    public float currentRewardRU = 0;
    public float currentRewardLB = 0;
    public float currentDangerRating = 0;
    public float currentWaveSeconds = 0;
    public int completedWaves = 0;
    public float deathFee = 0;
    public float dangerRatingWaveIncrease = 0;
    public float dangerRatingWaveIncreaseMulti = 0;
    public float rewardWaveIncreaseRU = 0;
    public float rewardWaveIncreaseLB = 0;
    public int nanocoreWaveCount = 0;
    public long currentScore = 0;
    public int currentRetries = 0;
    public int pbWaves = 0;
    public long pbRU = 0;
    public int pbLB = 0;
    /// <summary>
    /// Badge picked by GetCurrentWaveBadge from the share of the wave time that was used.
    /// </summary>
    public EndlessWaveBadge currentWaveBadge;

    public float totalRewardRU = 0;
    public float totalRewardLB = 0;

    /// <summary>
    /// Set to false when a wave ends. Update neither promotes the next wave nor runs the death
    /// checks until it becomes true again, and nothing in this class sets it back.
    /// </summary>
    public bool guiFinishedWithCurrentWave = true;
    public float rewardMulti = 1f;
    public float timeMulti = 1f;
    public float asteroidsMulti = 1f;
    public float difficultyMulti = 1f;
    public float retryfeeMulti = 1f;
    public float retryFee = 0f;
    public float deathfeeMulti = 1f;
    /// <summary>
    /// True outside a run. StartEndless clears it, and both cash-out paths set it again.
    /// </summary>
    public bool cashedOut = true;

    public Vector3 lastKilledLocation;

    public static EndlessController instance;

    public bool createAWave;
    private bool spawningNextWave = false;
    private bool stillSpawning = false;
    private bool currentWaveDead = false;
    private bool dirtyRemainingGUI = false;
    /// <summary>
    /// Set by WaveFinishCinematic, so ResetPlayerCamera only undoes a camera move that actually
    /// happened.
    /// </summary>
    private bool inCinematicCameraPose = false;
    /// <summary>
    /// Spawn delays are measured with unscaled time, so they advance even when timeScale slows or
    /// stops the game. waveTimer uses scaled time, so the wave clock pauses with the game.
    /// </summary>
    private float unscaledTimer = 0f;
    private float timeRemainingCache = 0f;
    public float waveTimer;
    public float currentWaveTimePercent = 0f;
    /// <summary>
    /// Update runs the wave checks only when frameCount exceeds frameCheck; with 7 that is every
    /// eighth frame.
    /// </summary>
    private int frameCount = 0;
    private int frameCheck = 7;
    private int waveMins = 0;
    private int waveSecs = 0;
    /// <summary>
    /// Last whole second shown, so the timer text is only rebuilt when the displayed seconds
    /// change.
    /// </summary>
    private int waveSecsCache = 0;
    private int totalEnemiesRemaining = 0;
    /// <summary>
    /// Enemy count at the last arrow assignment. ManageArrows only reassigns arrows when
    /// totalEnemiesRemaining differs from it.
    /// </summary>
    private int arrowEnemyCountCache = 0;
    private string guiRemainingText;
    private List<EndlessWaveItem> waveItemFiltered = new List<EndlessWaveItem>();
    private List<EndlessSpawnLocation> spawnLocsForChecking = new List<EndlessSpawnLocation>();
    private List<GameObject> remainingEnemies = new List<GameObject>();

    /// <summary>
    /// Helper transform created once and reused as the target pose for the wave-finish camera move.
    /// </summary>
    private Transform waveFinishCameraLocation;
    /// <summary>
    /// Local rotation of the camera rig before the cinematic, restored by ResetPlayerCamera.
    /// </summary>
    private Quaternion camFollowRotation;
    public GameObject camFollow;


    /// <summary>
    /// Keeps the controller across scene loads and registers it as instance unless one already
    /// exists, in which case this component is destroyed. Load runs before the multiplier fallback,
    /// so a loaded activeMulti with a description is kept, and a run is never active right after
    /// start.
    /// </summary>
    private void Start() {
        DontDestroyOnLoad(this);
        if (instance != null) {
            Destroy(this);
        }
        if (instance == null) {
            instance = this;
        }
        Load();
        if (activeMulti.description == string.Empty && multiplierList.Length > 0) {
            for (int m = 0; m < multiplierList.Length; m++) {
                if (multiplierList[m].defaultMulti) {
                    activeMulti = multiplierList[m];
                    break;
                }
            }
            if (activeMulti.description == string.Empty) {
                activeMulti = multiplierList[0];
            }
        }
        insideEndless = false;
    }    

    /// <summary>
    /// Reads ECInfo.dat under ShipController's save path. If the file is missing or deserializing
    /// throws any exception, every field stays as it was.
    /// </summary>
    public void Load() {
        if (File.Exists(ShipController.control.savepath+"/ECInfo.dat")) {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(ShipController.control.savepath+"/ECInfo.dat", FileMode.Open);
            ECSaveData save = null;
            try {
                save = (ECSaveData)bf.Deserialize(file);
            }
            catch (Exception) { 
                save = null;
            }
            file.Close();
            if (save != null) {
                LoadECState(save);
            }
        }        
    }
    /// <summary>
    /// Serializes a fresh GetSaveData snapshot into the same file. It is called after each cleared
    /// wave, whenever personal bests are stored or cleared, and after a nanocore boost.
    /// </summary>
    public void Save() {
        FileStream file = File.Open(ShipController.control.savepath + "/ECInfo.dat", FileMode.OpenOrCreate);
        BinaryFormatter bf = new BinaryFormatter();
        ECSaveData save = GetSaveData();
        bf.Serialize(file, save);
        file.Flush();
        file.Close();
    }
    public void LoadECState(ECSaveData state) {
        // Keeps whichever boost start is later, so a boost begun in this session is not replaced
        // by an older saved one.
        if (state.boostedTime > boostedTime) {
            boostedTime = state.boostedTime;
        }
        activeMulti = state.activeMulti;
        pbEasyDirty = state.pbEasyDirty;
        pbEasyWaves = state.pbEasyWaves;
        pbEasyRU = state.pbEasyRU;
        pbEasyLB = state.pbEasyLB;
        pbEasyScore = state.pbEasyScore;
        pbEasyRetries = state.pbEasyRetries;
        pbEasyMultiplier = state.pbEasyMultiplier;

        pbNormalDirty = state.pbNormalDirty;
        pbNormalWaves = state.pbNormalWaves;
        pbNormalRU = state.pbNormalRU;
        pbNormalLB = state.pbNormalLB;
        pbNormalScore = state.pbNormalScore;
        pbNormalRetries = state.pbNormalRetries;
        pbNormalMultiplier = state.pbNormalMultiplier;

        pbInsaneDirty = state.pbInsaneDirty;
        pbInsaneWaves = state.pbInsaneWaves;
        pbInsaneRU = state.pbInsaneRU;
        pbInsaneLB = state.pbInsaneLB;
        pbInsaneScore = state.pbInsaneScore;
        pbInsaneRetries = state.pbInsaneRetries;
        pbInsaneMultiplier = state.pbInsaneMultiplier;

        pbHardcoreDirty = state.pbHardcoreDirty;
        pbHardcoreWaves = state.pbHardcoreWaves;
        pbHardcoreRU = state.pbHardcoreRU;
        pbHardcoreLB = state.pbHardcoreLB;
        pbHardcoreScore = state.pbHardcoreScore;
        pbHardcoreRetries = state.pbHardcoreRetries;
        pbHardcoreMultiplier = state.pbHardcoreMultiplier;
        
        totalRewardLB = state.totalRewardLB;
        totalRewardRU = state.totalRewardRU;
        completedWaves = state.completedWaves;
        deathFee = state.deathFee;
        cashedOut = state.cashedOut;
    }
    /// <summary>
    /// Builds a new snapshot by copying each persisted field. It has to list the same fields that
    /// LoadECState reads back.
    /// </summary>
    public ECSaveData GetSaveData() {
        ECSaveData save = new ECSaveData();
        save.boostedTime = boostedTime;
        save.activeMulti = activeMulti;
        save.pbEasyDirty = pbEasyDirty;
        save.pbEasyWaves = pbEasyWaves;
        save.pbEasyLB = pbEasyLB;
        save.pbEasyRU = pbEasyRU;
        save.pbEasyScore = pbEasyScore;
        save.pbEasyRetries = pbEasyRetries;
        save.pbEasyMultiplier = pbEasyMultiplier;

        save.pbNormalDirty = pbNormalDirty;
        save.pbNormalWaves = pbNormalWaves;
        save.pbNormalLB = pbNormalLB;
        save.pbNormalRU = pbNormalRU;
        save.pbNormalScore = pbNormalScore;
        save.pbNormalRetries = pbNormalRetries;
        save.pbNormalMultiplier = pbNormalMultiplier;

        save.pbInsaneDirty = pbInsaneDirty;
        save.pbInsaneWaves = pbInsaneWaves;
        save.pbInsaneLB = pbInsaneLB;
        save.pbInsaneRU = pbInsaneRU;
        save.pbInsaneScore = pbInsaneScore;
        save.pbInsaneRetries = pbInsaneRetries;
        save.pbInsaneMultiplier = pbInsaneMultiplier;
        
        save.pbHardcoreDirty = pbHardcoreDirty;
        save.pbHardcoreWaves = pbHardcoreWaves;
        save.pbHardcoreLB = pbHardcoreLB;
        save.pbHardcoreRU = pbHardcoreRU;
        save.pbHardcoreScore = pbHardcoreScore;
        save.pbHardcoreRetries = pbHardcoreRetries;
        save.pbHardcoreMultiplier = pbHardcoreMultiplier;

        save.totalRewardLB = totalRewardLB;
        save.totalRewardRU = totalRewardRU;
        save.completedWaves = completedWaves;
        save.deathFee = deathFee;
        save.cashedOut = cashedOut;
        return save;
    }

    /// <summary>
    /// Resets all four difficulties' bests to their defaults and saves at once, so the cleared
    /// values also replace the ones on disk.
    /// </summary>
    public void ClearPersonalBests() {
        pbEasyDirty = false;
        pbEasyWaves = 0;
        pbEasyRU = 0;
        pbEasyLB = 0;
        pbEasyScore = 0;
        pbEasyRetries = 0;
        pbEasyMultiplier = string.Empty;

        pbNormalDirty = false;
        pbNormalWaves = 0;
        pbNormalRU = 0;
        pbNormalLB = 0;
        pbNormalScore = 0;
        pbNormalRetries = 0;
        pbNormalMultiplier = string.Empty;

        pbInsaneDirty = false;
        pbInsaneWaves = 0;
        pbInsaneRU = 0;
        pbInsaneLB = 0;
        pbInsaneScore = 0;
        pbInsaneRetries = 0;
        pbInsaneMultiplier = string.Empty;

        pbHardcoreDirty = false;
        pbHardcoreWaves = 0;
        pbHardcoreRU = 0;
        pbHardcoreLB = 0;
        pbHardcoreScore = 0;
        pbHardcoreRetries = 0;
        pbHardcoreMultiplier = string.Empty;

        Save();
    }

    /// <summary>
    /// Modes are the lowercase strings easy, normal, insane and hardcore, and the same keys are
    /// used by LevelRequirement, InitiateDifficultyVariables and SavePBs. Any other value returns
    /// false.
    /// </summary>
    public bool IsUnlocked(string mode) {
        switch (mode) {
            case "easy":
                return ShipController.control.IsLevelUnlocked(easySectorRequirement);
            case "normal":
                return ShipController.control.IsLevelUnlocked(normalSectorRequirement);
            case "insane":
                return ShipController.control.IsLevelUnlocked(insaneSectorRequirement);
            case "hardcore":
                return ShipController.control.IsLevelUnlocked(hardcoreSectorRequirement);
        }
        return false;
    }

    /// <summary>
    /// Returns the display name of the sector that unlocks the mode; an unknown mode gives an empty
    /// string.
    /// </summary>
    public string LevelRequirement(string mode) {
        switch (mode) {
            case "easy":
                return ShipController.control.LevelName(easySectorRequirement);
            case "normal":
                return ShipController.control.LevelName(normalSectorRequirement);
            case "insane":
                return ShipController.control.LevelName(insaneSectorRequirement);
            case "hardcore":
                return ShipController.control.LevelName(hardcoreSectorRequirement);
        }
        return string.Empty;
    }

    /// <summary>
    /// Starts a boost from the current unbiased time and spends one respawn core, saving both
    /// LootboxController and this controller. The active boost multipliers only change on the next
    /// CheckBoosted call, which StartEndless makes.
    /// </summary>
    public void BoostEndlessViaNanocore() {
        boostedTime = nowTime();
        isBoosted = true;
        LootboxController.instance.RespawnCores--;
        LootboxController.instance.RespawnCoresUsed++;
        LootboxController.instance.Save();
        Save();
    }

    /// <summary>
    /// Time comes from UnbiasedTime, and every boost calculation in this class uses it.
    /// </summary>
    public DateTime nowTime() {
        return UnbiasedTime.Instance.Now();
    }

    /// <summary>
    /// A boost is active while boostedTime plus boostDuration lies in the future. For example, a
    /// boost started at 10:00 with 3600 seconds counts until 11:00. The result also sets the
    /// private multipliers that InitiateDifficultyVariables reads.
    /// </summary>
    public bool CheckBoosted() {
        if (boostedTime.AddSeconds(boostDuration) > nowTime()) {
            isBoosted = true;
            boostTimerMultiActive = boostTimerMulti;
            boostRewardMultiActive = boostRewardMulti;
        } else {
            isBoosted = false;
            boostTimerMultiActive = 1f;
            boostRewardMultiActive = 1f;
        }
        return isBoosted;
    }
    /// <summary>
    /// Whole hours left, truncated from TotalHours. The minute and second getters return only those
    /// components of the same span, so 1h 5m 30s left gives 1, 5 and 30. All three become zero or
    /// negative once the boost has expired.
    /// </summary>
    public int GetBoostHoursLeft() {
        return (int)(boostedTime.AddSeconds(boostDuration) - nowTime()).TotalHours;
    }
    public int GetBoostMinutesLeft() {
        return (boostedTime.AddSeconds(boostDuration) - nowTime()).Minutes;
    }
    public int GetBoostSecondsLeft() {
        return (boostedTime.AddSeconds(boostDuration) - nowTime()).Seconds;
    }
    /// <summary>
    /// Shows the factor whenever it differs from 1 or a boost is on, for example " (2x)".
    /// </summary>
    public string GetRewardMultiString() {
        if (rewardMulti != 1f || isBoosted) {
            return " ("+rewardMulti.ToString()+"x)";
        }
        return string.Empty;
    }
    public string GetTimerMultiString() {
        if (timeMulti != 1f || isBoosted) {
            return " (" + timeMulti.ToString() + "x)";
        }
        return string.Empty;
    }

    /// <summary>
    /// Begins a run. It finds the main camera rig if none is set, resets the run totals, collects
    /// the free arrows, then reads the boost state, sets the difficulty variables and builds the
    /// first wave.
    /// </summary>
    public void StartEndless() {
        if (camFollow == null) {
            CameraFollow[] cfs = FindObjectsOfType<CameraFollow>();
            for (int c = 0; c < cfs.Length; c++) {
                if (cfs[c].isMainCamera) {
                    camFollow = cfs[c].gameObject;
                    break;
                }
            }
        }
        insideEndless = true;
        totalRewardRU = 0f;
        totalRewardLB = 0f;
        completedWaves = 0;
        deathFee = 0f;
        currentScore = 0;
        currentRetries = 0;
        // Records the preset's description for the personal-best entry that SavePBs may write at
        // cash-out.
        currentMultiplier = instance.activeMulti.description;
        cashedOut = false;
        // Arrows that already have a target at this point are left out of the pool.
        availableArrows.Clear();
        sceneArrows = GameObject.FindObjectsOfType<Arrow>();
        for (int a = 0; a < sceneArrows.Length; a++) {
            if (sceneArrows[a].target == null) {
                availableArrows.Add(sceneArrows[a]);
            }
        }
        // The order matters. CheckBoosted has to run before InitiateDifficultyVariables so the
        // boost factors are included, and CreateNextWave has to fill nextWave before
        // StartSpawningNextWave reads it.
        CheckBoosted();
        InitiateDifficultyVariables();
        CreateNextWave();
        EndlessGUIController.instance.OpenStartEndlessScreen();
        StartSpawningNextWave();
        GuiController.report.setTimerTitle("Remaining");
        GuiController.report.SetEndlessObjectiveMode();
    }

    /// <summary>
    /// The wave score is the base score, plus up to half of it again for finishing fast, plus one
    /// point per 1000 gathered RU. For example, base 200 cleared in 30 of 60 seconds with 5000 RU
    /// gathered gives 200 + 200 * 0.5 / 2 + 5 = 255. Each term is cut to a whole number before it
    /// is added.
    /// </summary>
    public void IncrementScore() {
        float score = 0f;
        score += (long)currentWave.score;
        score += (long)(currentWave.score * ((1f-Mathf.Clamp(waveTimer/currentWave.waveDuration, 0f, 1f))/2f));
        score += (long)(currentWave.asteroidRU / 1000f);
        currentScore+= (long)score;
        // Overwrites the wave's base score with the total it actually earned. If the same wave
        // object were scored again, the bonus would be computed from this larger number.
        currentWave.score = (long)score;
    }

    /// <summary>
    /// Takes retryFee as a fraction of the run totals and of the wave's score. With a fee of 0.5,
    /// 400000 RU becomes 200000; with a fee of 1, everything gathered so far is lost.
    /// </summary>
    public void DeductRetryFee() {
        totalRewardRU -= totalRewardRU * retryFee;
        totalRewardLB -= totalRewardLB * retryFee;
        currentWave.score -= currentWave.score * retryFee;
    }

    /// <summary>
    /// Clears asteroids and gathered resources, then respawns the same wave object by making it
    /// nextWave again. StartSpawningNextWave resets its items' spawn flags and delays.
    /// </summary>
    public void RestartCurrentWave() {
        ClearSceneResources();               
        nextWave = currentWave;        
        StartSpawningNextWave();
    }

    /// <summary>
    /// Base score of a new wave, for example 200 danger on normal with a multiplier of 2 gives 400.
    /// </summary>
    public float CreateWaveScore() {
        float score = 0f;
        score = currentDangerRating * scoreMulti;
        return score;
    }

    /// <summary>
    /// Runs only during a run. Spawning and wave checks are gated so that the check block never
    /// sees a half-spawned wave.
    /// </summary>
    private void Update() {
        if (!insideEndless) {
            return;
        }
        waveTimer += Time.deltaTime;
        if (spawningNextWave) {
            stillSpawning = false;
            unscaledTimer += Time.unscaledDeltaTime;
            // An item's spawn starts once, after its delay has passed on the unscaled timer. The
            // wave counts as still spawning while any item has not finished.
            for (int i = 0; i < nextWave.items.Count; i++) {
                if (nextWave.items[i].spawnDelay < unscaledTimer && !nextWave.items[i].spawnStarted) {
                    nextWave.items[i].StartSpawn();
                }
                if (!nextWave.items[i].finishedSpawn) {
                    stillSpawning = true;
                }
            }
            // Only after every item has finished spawning and the GUI has released the previous
            // wave does nextWave become currentWave and the asteroid field get rebuilt.
            if (!stillSpawning && guiFinishedWithCurrentWave) {
                SetCurrentWaveFromNextWave();                
                CreateAsteroids();  
                spawningNextWave = false;
            }
        }

        // The checks skip frames where the wave is still spawning, the GUI is busy, the wave has
        // no items or the player is dead.
        if (!stillSpawning && guiFinishedWithCurrentWave && currentWave.items.Count > 0 && !CombatController.combatcontroller.IsPlayerDead()) {
            frameCount++;
            if (frameCount > frameCheck) {                
                UpdateTimer();
                frameCount = 0;
                CheckCurrentWaveItemsForDeath();
                if (currentWaveDead) {
                    // Finishing a wave follows a fixed order. completedWaves is raised before
                    // RewardNanocore so the modulo test sees the new count. CalculateGatheredRU
                    // must read the gathered resources before ClearSceneResources sets them to
                    // zero, and IncrementScore then uses that asteroidRU. The badge is picked
                    // while waveTimer still holds the finishing time.
                    WaveFinishCinematic();
                    completedWaves++;
                    RewardNanocore();
                    GuiController.report.setTimerText("-");
                    guiFinishedWithCurrentWave = false;
                    CalculateGatheredRU();                    
                    ClearSceneResources();
                    IncrementScore();     
                    totalRewardLB += currentWave.rewardLB;
                    totalRewardRU += currentWave.rewardRU + currentWave.asteroidRU;
                    currentWaveBadge = GetCurrentWaveBadge();
                    waveNumber += 1;
                    // The danger increment compounds while rewards grow by a fixed step taken from
                    // the starting values. On easy with all multipliers at 1, the increment goes 5
                    // to 5.25 and danger goes 50 to 55.25. LB rises by 1 + 0.05 * 100 = 6, and RU
                    // by 1 + 0.1 * 100000 = 10001 each wave.
                    dangerRatingWaveIncrease *= (1f + dangerRatingWaveIncreaseMulti);
                    currentDangerRating += dangerRatingWaveIncrease;
                    currentRewardLB += (1f + (rewardWaveIncreaseLB * startingRewardLB));
                    currentRewardRU += (1f + (rewardWaveIncreaseRU * startingRewardRU));
                    // Saves the run totals after each wave, before the next wave is built.
                    Save();
                    EndlessGUIController.instance.OpenEndWaveScreen();
                    CreateNextWave();
                    StartSpawningNextWave();
                    ManageRemainingGUIPanel();
                } else if (!EndlessGUIController.instance.paused) {
                    ManageRemainingGUIPanel();
                    ManageArrows();
                    // Once the wave time runs out, the death screen is opened on every check for
                    // as long as the condition holds.
                    if (waveTimer > currentWave.waveDuration) {
                        EndlessGUIController.instance.OpenDeathScreen();
                    }
                }
            }

        }

    }

    /// <summary>
    /// A count of 0 turns the reward off. Otherwise one nanocore is added each time completedWaves
    /// reaches a multiple of the count; with insane's 25 that happens on waves 25, 50 and so on.
    /// </summary>
    public void RewardNanocore() {
        if (nanocoreWaveCount == 0) {
            return;
        }
        if (completedWaves % nanocoreWaveCount == 0) {
            LootboxController.instance.AddNanocore();
        }
    }

    /// <summary>
    /// Ramps the RU reward over the first waves: a quarter with no completed waves, then half,
    /// three quarters, and the full value from three completed waves on. For example, 100000 gives
    /// 25000 for the first wave.
    /// </summary>
    public float RampedWaveRewardRU() {
        return (currentRewardRU * (Mathf.Clamp((completedWaves + 1f), 1f, 4f) / 4f));
    }

    public void IncrementRetryCounter() {
        currentRetries++;
    }

    /// <summary>
    /// Moves the camera to look at the last kill from behind the ship. The rig's follow script is
    /// turned off until ResetPlayerCamera turns it back on.
    /// </summary>
    private void WaveFinishCinematic() {
        if (camFollow == null) {
            CameraFollow[] cfs = FindObjectsOfType<CameraFollow>();
            for (int c = 0; c < cfs.Length; c++) {
                if (cfs[c].isMainCamera) {
                    camFollow = cfs[c].gameObject;
                    break;
                }
            }
        }
        if (camFollow == null) {
            return;
        }
        camFollowRotation = camFollow.transform.localRotation;
        // The helper object is created only once and then reused for every later wave.
        if (waveFinishCameraLocation == null) {
            GameObject wflc = new GameObject();
            waveFinishCameraLocation = wflc.transform;
        }
        // The target point is 20 units from the ship on the side away from the last kill, 10 units
        // up, plus a random offset of up to 5 units, so the camera looks past the ship toward the
        // kill.
        waveFinishCameraLocation.position = ((SetStaticShipObject.shipTransformCache.position - (Vector3.Normalize(lastKilledLocation - SetStaticShipObject.shipTransformCache.position) * 20f) + new Vector3(0f, 10f, 0f)) + (UnityEngine.Random.onUnitSphere * 5f));
        waveFinishCameraLocation.LookAt(lastKilledLocation);        
        camFollow.GetComponent<CameraFollow>().enabled = false;
        // Both tweens take 1.9 seconds and use SetUpdate(true), so they run on unscaled time and
        // still play when timeScale is changed.
        camFollow.transform.DOMove(waveFinishCameraLocation.position, 1.9f, false).SetUpdate(true);
        camFollow.transform.DORotateQuaternion(waveFinishCameraLocation.rotation, 1.9f).SetUpdate(true);
        inCinematicCameraPose = true;
    }

    /// <summary>
    /// Restores the rig only if a cinematic actually moved it. The rotation tween back takes one
    /// second of scaled time.
    /// </summary>
    public void ResetPlayerCamera() {
        if (inCinematicCameraPose) {
            inCinematicCameraPose = false;
            camFollow.GetComponent<CameraFollow>().enabled = true;
            camFollow.transform.DOLocalRotateQuaternion(camFollowRotation, 1f);
        }
    }

    /// <summary>
    /// Sorts wave items by calculated performance rating, highest first. StartSpawningNextWave uses
    /// it so the strongest items get the earliest spawn delays.
    /// </summary>
    static Comparison<EndlessWaveItem> qw = (EndlessWaveItem p1, EndlessWaveItem p2) => {
        return p2.calcedPerformanceRating.CompareTo(p1.calcedPerformanceRating);
    };

    /// <summary>
    /// Arrows are reassigned only when the enemy count has changed since the last assignment. Each
    /// remaining enemy gets its own arrow only if there are no more enemies than arrows; otherwise
    /// every arrow is cleared.
    /// </summary>
    private void ManageArrows() {
        if (totalEnemiesRemaining != arrowEnemyCountCache) {
            arrowEnemyCountCache = totalEnemiesRemaining;            
            remainingEnemies.Clear();
            if (totalEnemiesRemaining <= availableArrows.Count) {
                for (int i = 0; i < availableArrows.Count; i++) {
                    availableArrows[i].ChangeTarget(null);
                }
                for (int i = 0; i < currentWave.items.Count; i++) {
                    if (!currentWave.items[i].IsDead()) {
                        remainingEnemies.AddRange(currentWave.items[i].GetRemainingEnemies());
                    }
                }
                for (int i = 0; i < remainingEnemies.Count; i++) {
                    availableArrows[i].ChangeTarget(remainingEnemies[i]);
                }
            } else {
                for (int i = 0; i < availableArrows.Count; i++) {
                    availableArrows[i].ChangeTarget(null);
                }
            }
        }
    }
    /// <summary>
    /// Shows the time left as minutes and seconds, for example 125.7 seconds gives "2m 5s". A
    /// negative remainder is shown as negative values.
    /// </summary>
    private void UpdateTimer() {
        timeRemainingCache = currentWave.waveDuration - waveTimer;
        waveMins = (int)(timeRemainingCache / 60f);
        waveSecs = (int)(timeRemainingCache % 60f);
        if (waveSecs != waveSecsCache) {
            GuiController.report.setTimerText(waveMins + "m "+ waveSecs + "s");
            waveSecsCache = waveSecs;
        }
        // During the last ten seconds the popup timer is requested on every check.
        if (timeRemainingCache <= 10f && timeRemainingCache > 0f) {
            EndlessGUIController.instance.ShowPopupTimer();
        }
    }

    /// <summary>
    /// Rebuilds the remaining-enemy text only when some item has flagged dirtyGUI.
    /// totalEnemiesRemaining is reset and summed again in the same pass, and ManageArrows compares
    /// against that sum.
    /// </summary>
    private void ManageRemainingGUIPanel() {
        dirtyRemainingGUI = false;
        for (int i = 0; i < currentWave.items.Count; i++) {
            if (currentWave.items[i].dirtyGUI) {
                dirtyRemainingGUI = true;
                // Every item's flag is cleared in the rebuild loop, dead items included, so a
                // change is reported only once.
                totalEnemiesRemaining = 0;
            }
        }
        if (dirtyRemainingGUI) {            
            guiRemainingText = string.Empty;            
            for (int i = 0; i < currentWave.items.Count; i++) {
                if (!currentWave.items[i].IsDead()) {
                    if (currentWave.items[i].itemType == EndlessWaveItemType.Base) {
                        guiRemainingText += currentWave.items[i].enemiesRemaining + "x  Base Buildings\r\n";
                    } else {
                        guiRemainingText += currentWave.items[i].enemiesRemaining + "x  " + currentWave.items[i].title + "\r\n";
                    }
                    totalEnemiesRemaining += currentWave.items[i].enemiesRemaining;
                }
                currentWave.items[i].dirtyGUI = false;
            }            
            GuiController.report.reportObjectiveInfo(guiRemainingText);
        }
    }

    /// <summary>
    /// Copies the preset and boost multipliers, then the chosen difficulty's settings, into the run
    /// variables. If endlessType matches no case, the difficulty values from the previous run stay
    /// in place.
    /// </summary>
    private void InitiateDifficultyVariables() {
        completedWaves = 0;
        totalRewardLB = 0f;
        totalRewardRU = 0f;
        waveNumber = 1;

        // Without a preset only the boost factors apply, and every other multiplier is 1.
        if (activeMulti != null) {
            rewardMulti = (activeMulti.rewardMulti * boostRewardMultiActive);
            timeMulti = (activeMulti.timeMulti * boostTimerMultiActive);
            asteroidsMulti = activeMulti.asteroidsMulti;
            difficultyMulti = activeMulti.difficultyMulti;
            retryfeeMulti = activeMulti.retryfeeMulti;
            deathfeeMulti = activeMulti.deathfeeMulti;
        } else {
            rewardMulti = (1f * boostRewardMultiActive);
            timeMulti = (1f * boostTimerMultiActive);
            asteroidsMulti = 1f;
            difficultyMulti = 1f;
            retryfeeMulti = 1f;
            deathfeeMulti = 1f;
        }

        switch (endlessType) {
            case "easy":
                scoreMulti = easyScoreMulti;
                // Danger, its increment and its growth fraction are all scaled by difficultyMulti,
                // while the starting rewards are scaled by rewardMulti. For example, normal with a
                // boost of 2 and a preset reward multiplier of 1 starts at 500000 RU.
                currentDangerRating = easyStartingDangerRating * difficultyMulti;
                currentRewardRU = easyStartingRewardRU * rewardMulti;
                currentRewardLB = easyStartingRewardLB * rewardMulti;
                // Fees are clamped so a preset multiplier can never make a fee negative or larger
                // than everything gathered.
                deathFee = Mathf.Clamp(easyDeathFee * deathfeeMulti, 0f, 1f);
                retryFee = Mathf.Clamp(easyRetryFee * retryfeeMulti, 0f, 1f);                
                dangerRatingWaveIncrease = easyDangerRatingWaveIncrease * difficultyMulti;
                dangerRatingWaveIncreaseMulti = easyDangerRatingWaveIncreaseMulti * difficultyMulti;
                rewardWaveIncreaseRU = easyRewardIncreaseRU;
                rewardWaveIncreaseLB = easyRewardIncreaseLB;
                respawnAllowed = easyAllowRespawn;
                // The stored bests for the chosen difficulty are copied out for display during the
                // run.
                pbWaves = pbEasyWaves;
                pbRU = pbEasyRU;
                pbLB = pbEasyLB;
                nanocoreWaveCount = easyNanocoreWaveCount;
                break;
            case "normal":
                scoreMulti = normalScoreMulti;
                currentDangerRating = normalStartingDangerRating * difficultyMulti;
                currentRewardRU = normalStartingRewardRU * rewardMulti;
                currentRewardLB = normalStartingRewardLB * rewardMulti;
                deathFee = Mathf.Clamp(normalDeathFee * deathfeeMulti, 0f, 1f);
                retryFee = Mathf.Clamp(normalRetryFee * retryfeeMulti, 0f, 1f);                
                dangerRatingWaveIncrease = normalDangerRatingWaveIncrease * difficultyMulti;
                dangerRatingWaveIncreaseMulti = normalDangerRatingWaveIncreaseMulti * difficultyMulti;
                rewardWaveIncreaseRU = normalRewardIncreaseRU;
                rewardWaveIncreaseLB = normalRewardIncreaseLB;
                respawnAllowed = normalAllowRespawn;
                pbWaves = pbNormalWaves;
                pbRU = pbNormalRU;
                pbLB = pbNormalLB;
                nanocoreWaveCount = normalNanocoreWaveCount;
                break;
            case "insane":
                scoreMulti = insaneScoreMulti;
                currentDangerRating = insaneStartingDangerRating * difficultyMulti;
                currentRewardRU = insaneStartingRewardRU * rewardMulti;
                currentRewardLB = insaneStartingRewardLB * rewardMulti;
                deathFee = Mathf.Clamp(insaneDeathFee * deathfeeMulti, 0f, 1f);
                retryFee = Mathf.Clamp(insaneRetryFee * retryfeeMulti, 0f, 1f);
                dangerRatingWaveIncrease = insaneDangerRatingWaveIncrease * difficultyMulti;
                dangerRatingWaveIncreaseMulti = insaneDangerRatingWaveIncreaseMulti * difficultyMulti;
                rewardWaveIncreaseRU = insaneRewardIncreaseRU;
                rewardWaveIncreaseLB = insaneRewardIncreaseLB;
                respawnAllowed = insaneAllowRespawn;
                pbWaves = pbInsaneWaves;
                pbRU = pbInsaneRU;
                pbLB = pbInsaneLB;
                nanocoreWaveCount = insaneNanocoreWaveCount;
                break;
            case "hardcore":
                scoreMulti = hardcoreScoreMulti;
                currentDangerRating = hardcoreStartingDangerRating * difficultyMulti;
                currentRewardRU = hardcoreStartingRewardRU * rewardMulti;
                currentRewardLB = hardcoreStartingRewardLB * rewardMulti;
                deathFee = Mathf.Clamp(hardcoreDeathFee * deathfeeMulti, 0f, 1f);
                retryFee = Mathf.Clamp(hardcoreRetryFee * retryfeeMulti, 0f, 1f);
                dangerRatingWaveIncrease = hardcoreDangerRatingWaveIncrease * difficultyMulti;
                dangerRatingWaveIncreaseMulti = hardcoreDangerRatingWaveIncreaseMulti * difficultyMulti;
                rewardWaveIncreaseRU = hardcoreRewardIncreaseRU;
                rewardWaveIncreaseLB = hardcoreRewardIncreaseLB;
                respawnAllowed = hardcoreAllowRespawn;
                pbWaves = pbHardcoreWaves;
                pbRU = pbHardcoreRU;
                pbLB = pbHardcoreLB;
                nanocoreWaveCount = hardcoreNanocoreWaveCount;
                break;
        }
        // Starting values are taken after the multipliers are applied, so the per-wave reward step
        // includes the preset and the boost.
        startingRewardRU = currentRewardRU;
        startingRewardLB = currentRewardLB;
    }

    /// <summary>
    /// Hands the spawned wave over and empties nextWave, which CreateNextWave fills again after the
    /// wave is cleared.
    /// </summary>
    public void SetCurrentWaveFromNextWave() {
        currentWave = nextWave;
        nextWave = null;
    }

    /// <summary>
    /// Records the resources gathered during the wave; this has to run before ClearSceneResources
    /// sets them to zero.
    /// </summary>
    public void CalculateGatheredRU() {
        currentWave.asteroidRU = ShipController.control.gameResources;
    }

    public void ClearSceneResources() {
        ResourceController.resourcecontroller.ClearSceneAsteroids();
        ShipController.control.gameResources = 0;
        ShipController.control.gameCargo = 0f;
    }

    /// <summary>
    /// Rebuilds the asteroid field for the current wave. The previous blocker objects are
    /// destroyed, and each location recorded in the wave becomes a blocker of its radius, so
    /// asteroids keep clear of the ship and the spawned items.
    /// </summary>
    public void CreateAsteroids() {
        // With 10 asteroids, each one holds a tenth of the RU reward times asteroidsMulti, for
        // example 250000 / 10 = 25000, capped at 1000000.
        LevelController.levelcontroller.maxAsteroids = 10;
        for (int i = 0; i < LevelController.levelcontroller.asteroidSpawnBlockers.Length; i++) {
            Destroy(LevelController.levelcontroller.asteroidSpawnBlockers[i].position.gameObject);
        }
        LevelController.levelcontroller.asteroidSpawnBlockers = null;
        if (currentWave != null) {
            List<LevelController.BlockRoidSpawn> blockRoids = new List<LevelController.BlockRoidSpawn>();
            LevelController.BlockRoidSpawn br = new LevelController.BlockRoidSpawn();
            if (currentWave != null && currentWave.spawnedLocations.Count > 0) {
                for (int i = 0; i < currentWave.spawnedLocations.Count; i++) {
                    br.Distance = currentWave.spawnedLocations[i].radius;
                    br.position = new GameObject().transform;
                    br.position.position = currentWave.spawnedLocations[i].location;
                    blockRoids.Add(br);
                }
            }
            LevelController.levelcontroller.asteroidSpawnBlockers = blockRoids.ToArray();
        }
        LevelController.levelcontroller.resourcePerAsteroid = Mathf.Clamp((int)((currentRewardRU * asteroidsMulti) / LevelController.levelcontroller.maxAsteroids), 0, 1000000);
        AsteroidSpawner.ass.RespawnAsteroidSet();
    }

    /// <summary>
    /// The three Calculate methods apply the death fee to the run totals in place. The DeathCashOut
    /// methods return the same results without changing anything, for use in previews. With 1000000
    /// RU and a fee of 0.7, the payout is 300000 and the fee is 700000.
    /// </summary>
    public void CalculateDeathCashOutTotalRewardRU() {
        totalRewardRU -= (totalRewardRU * deathFee);
    }
    public void CalculateDeathCashOutTotalRewardLB() {
        totalRewardLB -= (totalRewardLB * deathFee);
    }
    public void CalculateDeathCashOutTotalScore() {
        currentScore -= (long)(currentScore * deathFee);
    }
    public float DeathCashOutTotalRewardRU() {
        return (totalRewardRU - totalRewardRU * deathFee);
    }
    public float DeathCashOutTotalRewardLB() {
        return (totalRewardLB - totalRewardLB * deathFee);
    }
    /// <summary>
    /// The score fee is cut to a whole number before it is subtracted, so fractions of a point stay
    /// with the player.
    /// </summary>
    public long DeathCashOutTotalScore() {
        return (currentScore - (long)(currentScore * deathFee));
    }
    public float DeathCashOutFeeRU() {
        return totalRewardRU * deathFee;
    }
    /// <summary>
    /// Preview of what a retry would cost in RU at the current totals.
    /// </summary>
    public float RetryFeeRU() {
        return totalRewardRU * retryFee;
    }

    /// <summary>
    /// Applies the death fee to LB, RU and score, then pays the reduced totals and saves both other
    /// controllers. SavePBs then compares the reduced score.
    /// </summary>
    public void CashOutFromDeath() {
        CalculateDeathCashOutTotalRewardLB();
        CalculateDeathCashOutTotalRewardRU();
        CalculateDeathCashOutTotalScore();
        ShipController.control.AddResources((long)totalRewardRU, true);
        LootboxController.instance.AddPoints((long)totalRewardLB);
        ShipController.control.Save();
        LootboxController.instance.Save();
        cashedOut = true;
        SavePBs();
    }
    /// <summary>
    /// Pays the run totals in full, without any fee, then records bests the same way as a death
    /// cash-out.
    /// </summary>
    public void CashOutFromWaveScreen() {
        ShipController.control.AddResources((long)totalRewardRU, true);
        LootboxController.instance.AddPoints((long)totalRewardLB);
        ShipController.control.Save();
        LootboxController.instance.Save();
        cashedOut = true;
        SavePBs();
    }

    /// <summary>
    /// A best is replaced only when the run's score is strictly higher, so a tie keeps the older
    /// record. The stored RU and LB are the totals after any fee, cut to whole numbers.
    /// </summary>
    public void SavePBs() {
        switch (endlessType) {
            case "easy":
                if (currentScore > pbEasyScore) {
                    pbEasyWaves = completedWaves;
                    pbEasyRU = (long)totalRewardRU;
                    pbEasyLB = (int)totalRewardLB;
                    pbEasyScore = currentScore;
                    pbEasyRetries = currentRetries;
                    pbEasyMultiplier = currentMultiplier;
                    pbEasyDirty = true;
                }
                break;
            case "normal":
                if (currentScore > pbNormalScore) {
                    pbNormalWaves = completedWaves;
                    pbNormalRU = (long)totalRewardRU;
                    pbNormalLB = (int)totalRewardLB;
                    pbNormalScore = currentScore;
                    pbNormalRetries = currentRetries;
                    pbNormalMultiplier = currentMultiplier;
                    pbNormalDirty = true;
                }
                break;
            case "insane":
                if (currentScore > pbInsaneScore) {
                    pbInsaneWaves = completedWaves;
                    pbInsaneRU = (long)totalRewardRU;
                    pbInsaneLB = (int)totalRewardLB;
                    pbInsaneScore = currentScore;
                    pbInsaneRetries = currentRetries;
                    pbInsaneMultiplier = currentMultiplier;
                    pbInsaneDirty = true;
                }
                break;
            case "hardcore":
                if (currentScore > pbHardcoreScore) {
                    pbHardcoreWaves = completedWaves;
                    pbHardcoreRU = (long)totalRewardRU;
                    pbHardcoreLB = (int)totalRewardLB;
                    pbHardcoreScore = currentScore;
                    pbHardcoreRetries = currentRetries;
                    pbHardcoreMultiplier = currentMultiplier;
                    pbHardcoreDirty = true;
                }
                break;
        }
        Save();
    }

    /// <summary>
    /// Keeps the items that fit the remaining budgets of the wave being built. An item qualifies if
    /// its base danger is below the danger still unused, its required danger is at most the current
    /// danger, its base performance is below the performance still unused, and its title has not
    /// been chosen yet. For example, with 200 danger and 150 already used, only items with a base
    /// below 50 remain.
    /// </summary>
    public void FilterWaveItems(float waveDR, float wavePR, List<string> chosenAlready) {
        waveItemFiltered.Clear();
        for (int i = 0; i < waveItemList.Length; i++) {
            if (waveItemList[i].baseDangerRating < (currentDangerRating - waveDR) &&
                waveItemList[i].requiredDangerRating <= currentDangerRating &&
                waveItemList[i].basePerformanceRating < (performanceRating - wavePR)
                && !chosenAlready.Contains(waveItemList[i].title)) {
                waveItemFiltered.Add(waveItemList[i]);
            }
        }
    }

    /// <summary>
    /// Builds the next wave by drawing items until the danger budget is filled, the performance
    /// rating reaches performanceRating / 1.1 (about 90.9 at 100), or 1000 attempts have been made.
    /// The wave is then topped up to the full danger rating and given its rewards, asteroids and
    /// score.
    /// </summary>
    public void CreateNextWave() {
        EndlessWave wave = new EndlessWave();
        EndlessWaveItem wi = null;
        int c = 0;
        int d;
        int attempts = 0;
        float rarityRoll = 0f;
        List<string> chosenTitles = new List<string>(); 
        chosenTitles.Clear();
        while (wave.dangerRating < currentDangerRating && (wave.performanceRating < (performanceRating/1.1) && attempts < 1000)) {          
            wi = null;            
            attempts++;
            c = 0;         
            // A debug item chosen here skips the random draw below, since wi is already set.
            if (debugging) {
                for (int i = 0; i < waveItemList.Length; i++) {
                    if (waveItemList[i].debugSpawn && !chosenTitles.Contains(waveItemList[i].title)) {
                        wi = waveItemList[i];
                        chosenTitles.Add(wi.title);
                        break;
                    }
                }
            }
            FilterWaveItems(wave.dangerRating, wave.performanceRating, chosenTitles);
            // With nothing left that fits, the wave is topped up to the target danger, and the
            // loop ends on the next condition check if that filled the budget.
            if (waveItemFiltered.Count == 0) {                
                wave.TopUpDifficulty(currentDangerRating);                
            } else {                
                // Rarity works as an acceptance chance: a random filtered item is taken only if
                // its rarity beats a roll in 0..1. After 100 rejected draws the wave is topped up
                // instead.
                while (wi == null) {
                    c++;
                    if (c > 100) {                                                
                        wave.TopUpDifficulty(currentDangerRating);
                        break;
                    } else {                        
                        rarityRoll = UnityEngine.Random.Range(0f, 1f);
                        d = UnityEngine.Random.Range(0, waveItemFiltered.Count);
                        if (waveItemFiltered[d].rarity > rarityRoll) {
                            wi = waveItemFiltered[d];
                            chosenTitles.Add(wi.title);
                        }
                    }
                }
            }
            // The random settings are written onto the waveItemList entry that wi refers to.
            if (wi != null) {                
                if (wi.canIncreaseQuantity) {
                    // The quantity is a random count that fits the remaining performance budget,
                    // and it is never less than 1. For example, with 100 budget, nothing used and
                    // a base of 20, the upper bound is 3, so the quantity is 1 or 2.
                    wi.quantity = Mathf.Clamp(UnityEngine.Random.Range(0, (int)((performanceRating - wave.performanceRating) / wi.basePerformanceRating / 1.3)), 1, 1000);
                }
                if (wi.canUseDamageMulti) {
                    wi.damageMultiplier = UnityEngine.Random.Range(wi.minDamageMulti, 1f);
                }
                if (wi.canUseHealthMulti) {
                    wi.healthMultiplier = UnityEngine.Random.Range(wi.minHealthMulti, 1f);
                }
                if (wi.canUseSpeedMulti) {
                    wi.speedMultiplier = UnityEngine.Random.Range(wi.minSpeedMulti, 1f);
                }    
                wi.CalcDangerRating();
                c = 0;      
                // Shrinks the item until it fits the remaining danger budget. After more than 10
                // calls where no random decrease happened, one unit of quantity is dropped and the
                // counter restarts. The loop has no other exit, so it depends on these steps
                // eventually bringing the rating under the budget.
                while (wave.dangerRating + wi.calcedDangerRating > currentDangerRating) {  
                    wi.CalcDangerRating();
                    if (c > 10) {
                        if (wi.quantity > 1) {
                            c = 0;
                            wi.quantity--;
                        }
                    } 
                    if (!wi.DecreaseDangerRatingRandomly()) {
                        c++;
                    }
                }                

                wave.AddWaveItem(wi);
            }
        }
        // This final top-up makes the wave reach currentDangerRating even when the draw loop
        // stopped on performance or on attempts.
        wave.TopUpDifficulty(currentDangerRating);
        // RU uses the ramped value, while LB is paid in full from the first wave on.
        wave.rewardRU = RampedWaveRewardRU();
        wave.rewardLB = currentRewardLB;
        wave.SetupAsteroids();
        wave.score = CreateWaveScore();
        nextWave = wave;
        // The wave's duration is cached here for display before the wave spawns.
        currentWaveSeconds = wave.waveDuration;
    }

    /// <summary>
    /// Only hardcore reports a single life; every other value, including unknown ones, reports
    /// infinite lives.
    /// </summary>
    public string GetLivesString(string difficulty) {
        switch (difficulty) {
            case "easy":
                return "infinite lives";                
            case "normal":
                return "infinite lives";                
            case "insane":
                return "infinite lives";                
            case "hardcore":
                return "single life";                
        }
        return "infinite lives";
    }

    /// <summary>
    /// Resets the per-wave state and schedules nextWave's items. nextWave has to be set before this
    /// is called.
    /// </summary>
    public void StartSpawningNextWave() {
        currentWaveDead = false;
        waveTimer = 0f;
        spawningNextWave = true;
        unscaledTimer = 0;
        totalEnemiesRemaining = 0;
        arrowEnemyCountCache = 0;
        // The ship's position is recorded with radius 5 so that GetFreeSpawnLocation keeps enemies
        // from spawning on top of the player.
        AddLocationIntoSpawnedLocationList(SetStaticShipObject.shipTransformCache.position, 5f);        
        nextWave.items.Sort(qw);
        // Items are spawned strongest first, 1.5 seconds after the call and 0.2 seconds apart:
        // 1.5, 1.7, 1.9 and so on.
        float delay = 1.5f;
        for (int i=0; i < nextWave.items.Count; i++) {
            nextWave.items[i].spawnStarted = false;
            nextWave.items[i].finishedSpawn = false;
            nextWave.items[i].spawnDelay = delay;
            delay += 0.2f;
        }        
    }

    /// <summary>
    /// Tries up to 100 random points in the ring between minRadius and maxRadius. A point is
    /// accepted only if it lies at least itemRadius plus the stored radius away from every recorded
    /// location. Vector3.zero is returned whenever the loop did not accept a point.
    /// </summary>
    public Vector3 GetFreeSpawnLocation(float minRadius, float maxRadius, float itemRadius) {
        Vector3 vector = Vector3.zero;
        spawnLocsForChecking = null;
        // The wave that is being spawned takes precedence, so new items avoid the locations
        // already taken in that wave.
        if (nextWave != null && nextWave.spawnedLocations.Count > 0) {
            spawnLocsForChecking = nextWave.spawnedLocations;
        } else if (currentWave != null && currentWave.spawnedLocations.Count > 0) {
            spawnLocsForChecking = currentWave.spawnedLocations;
        } else {
            vector = StarMaths.randomPointInsideCircleMinDistance(maxRadius, minRadius);
        }
        bool foundSpot = false;
        int attempts = 0;
        while (!foundSpot && spawnLocsForChecking != null && spawnLocsForChecking.Count > 0 && attempts < 100) {
            vector = StarMaths.randomPointInsideCircleMinDistance(maxRadius, minRadius);
            foundSpot = true;
            attempts++;
            for (int j = 0; j < spawnLocsForChecking.Count; j++) {
                if (Vector3.Distance(vector, spawnLocsForChecking[j].location) < (itemRadius + spawnLocsForChecking[j].radius)) {
                    foundSpot = false;
                    break;
                }
            }
        }
        if (foundSpot == false) {
            return Vector3.zero;
        }
        return vector;
    }

    /// <summary>
    /// Locations always go into nextWave, so they are recorded while that wave is being set up or
    /// spawned; CreateAsteroids later reads them from currentWave.
    /// </summary>
    public void AddLocationIntoSpawnedLocationList(Vector3 location, float radius) {
        EndlessSpawnLocation newEsl = new EndlessSpawnLocation(location, radius);
        nextWave.spawnedLocations.Add(newEsl);
    }

    /// <summary>
    /// Returns true only if every item reports dead, and also when the wave has no items. The
    /// result is kept in currentWaveDead for Update.
    /// </summary>
    public bool CheckCurrentWaveItemsForDeath() {
        currentWaveDead = true;
        for (int i = 0; i < currentWave.items.Count; i++) {
            if (!currentWave.items[i].IsDead()) {
                currentWaveDead = false;
            }
        }
        return currentWaveDead;
    }
    /// <summary>
    /// Picks a badge from the share of the wave time used, for example 45 of 60 seconds gives 75
    /// percent. The first badge whose bounds strictly contain that value wins. A value on a
    /// boundary or outside every range falls back to the first badge.
    /// </summary>
    public EndlessWaveBadge GetCurrentWaveBadge() {
        currentWaveTimePercent = ((waveTimer / currentWave.waveDuration) * 100f);
        for (int i = 0; i < waveBadgeList.Length; i++) {
            if (currentWaveTimePercent < waveBadgeList[i].highValue && currentWaveTimePercent > waveBadgeList[i].lowValue) {
                return waveBadgeList[i];
            }
        }
        return waveBadgeList[0];
    }
}
