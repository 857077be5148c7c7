// The missions' items of the challenges beyond survival (GameData's ChallengeData): each mission's prefab Resources
// "Challenge/<challenge>^<mission>", loaded at the level's origin, where the mission puts the ship:
// - prospecting: an asteroid field (an item of ChallengeExtras, so a retry brings it back whole) and the RU to gather
//   (ResourceVictory);
// - the race: the checkpoint and the finish (LocationVictory); passing the checkpoint puts out its beacon and lights
//   the finish's;
// - demolition: a TimedSpawner sending a capital ship just out of the ship's guns' range (its turrets reach further),
//   on the harder missions with assassins ahead of it, and the damage to deal them (DamageVictory).
// Each also has the defeat rules (DeathDefeat, TimerDefeat with the mission's time) and the ChallengeVictory.
using System;
using UnityEngine;

public static partial class ChallengeScene
{
    static readonly string[] MissionTags = { "Easy", "Normal", "Insane" };

    /// <summary>Per mission (easy, normal, insane): the RU to gather and the seconds to gather them in.</summary>
    public static readonly int[] ProspectorRU = { 5000, 7500, 10000 };
    public static readonly float[] ProspectorSeconds = { 90f, 75f, 60f };
    /// <summary>The asteroids of the prospecting field, each of AsteroidRU.</summary>
    public static readonly Vector3[] FieldAsteroids = { new Vector3(6f, 0f, 4f), new Vector3(-6f, 0f, 5f), new Vector3(0f, 0f, -7f), new Vector3(7f, 0f, -5f) };
    public const int AsteroidRU = 2500;
    /// <summary>The race's checkpoint and finish, and its seconds per mission.</summary>
    public static readonly Vector3 RaceCheckpoint = new Vector3(15f, 0f, 15f), RaceFinish = new Vector3(0f, 0f, 30f);
    public static readonly float[] RaceSeconds = { 40f, 30f, 22f };
    /// <summary>Per mission: the damage to deal, the seconds to deal it in, the assassins ahead of the capital ship.</summary>
    public static readonly int[] DemolitionDamage = { 1500, 3000, 5000 };
    public static readonly float[] DemolitionSeconds = { 90f, 75f, 60f };
    public static readonly int[] DemolitionEscort = { 0, 2, 4 };
    public static readonly Vector3 CapitalShipAt = new Vector3(0f, 0f, 28f);

    static GameObject asteroidField;

    static void RegisterOtherMissions()
    {
        for (int i = 0; i < MissionTags.Length; i++)
        {
            int mode = i;
            MissionItems(GameData.ProspectorTag + "^" + MissionTags[mode], ProspectorSeconds[mode], (extras, t) =>
            {
                extras.items = new[] { AsteroidField() };
                return Kit.Add<ResourceVictory>("Gather", t, r => r.resourceRequired = r.resourceLeft = ProspectorRU[mode]);
            });
            MissionItems(GameData.RaceTag + "^" + MissionTags[mode], RaceSeconds[mode], (extras, t) => Race(t));
            MissionItems(GameData.DemolitionTag + "^" + MissionTags[mode], DemolitionSeconds[mode], (extras, t) =>
            {
                DamageVictory damage = Kit.Add<DamageVictory>("Damage", t, d =>
                {
                    d.damageRequired = d.damageLeft = DemolitionDamage[mode];
                    d.guiTemplate = "Deal {[AMOUNT]} damage to {[TYPE]}";
                    d.guiKillName = "the capital ship and its escort";
                    d.guiFinished = "The capital ship is wrecked!";
                    d.Priority = 1;
                });
                Spawner(t, "CapitalShip", EnemyTypes.CapitalShip, 1, CapitalShipAt, false, damage);
                if (DemolitionEscort[mode] > 0)
                    Spawner(t, "Escort", EnemyTypes.Assassin, DemolitionEscort[mode], CapitalShipAt * 0.7f, false, damage);
                return damage;
            });
        }
    }

    /// <summary>A mission's items (unless made already): its victory rule (made by rule, which may add the items it
    /// needs), the defeat rules with its time limit, and last the ChallengeVictory that checks them.</summary>
    static void MissionItems(string name, float seconds, Func<ChallengeExtras, Transform, VictoryBase> rule)
    {
        string path = "Challenge/" + name;
        if (Resources.Load(path) != null)
            return;
        Kit.Prefab<ChallengeExtras>(path, extras =>
        {
            Transform t = extras.transform;
            extras.itemHolder = Kit.Child(t, "Items").transform;
            extras.items = new GameObject[0];
            VictoryBase victory = rule(extras, t);
            DeathDefeat death = Kit.Add<DeathDefeat>("Death", t);
            TimerDefeat timer = Kit.Add<TimerDefeat>("Timer", t, d => d.timeLimit = d.timeLeft = seconds);
            // last: it starts checking once the rules it checks have started
            Kit.Add<ChallengeVictory>("Victory", t, v =>
            {
                v.victoryConditions = new[] { victory };
                v.failConditions = new VictoryBase[] { death, timer };
            });
        });
    }

    /// <summary>A TimedSpawner sending enemies of a type a second after the mission starts, at a point (from the ship, or
    /// of the level), each counted by the victory rule.</summary>
    static TimedSpawner Spawner(Transform t, string name, EnemyTypes type, int quantity, Vector3 at, bool fromShip, VictoryBase link)
    {
        return Kit.Add<TimedSpawner>(name, t, s =>
        {
            s.transform.localPosition = at;
            s.useEnemyType = true;
            s.enemyType = type;
            s.itemType = EndlessWaveItemType.BaseEnemy;
            s.quantity = quantity;
            s.formation = Formation.Random;
            s.formationScale = 1f;
            s.timeAfterStart = 1f;
            s.offsetFromPlayerPosition = fromShip;
            s.resourceName = string.Empty;
            s.spawnVictoryLink = link;
        });
    }

    /// <summary>The prospecting field: asteroids around the mission's start.</summary>
    static GameObject AsteroidField()
    {
        if (asteroidField != null)
            return asteroidField;
        asteroidField = EngineHost.CreatePrefab("AsteroidField");
        foreach (Vector3 at in FieldAsteroids)
        {
            Asteroid rock = UnityEngine.Object.Instantiate(EndlessScene.AsteroidPrefab(), asteroidField.transform).GetComponent<Asteroid>();
            rock.transform.localPosition = at;
            rock.resourceQuantity = AsteroidRU;
        }
        return asteroidField;
    }

    /// <summary>The race: the checkpoint, then the finish, whose beacon lights once the checkpoint is passed.</summary>
    static LocationVictory Race(Transform t)
    {
        Transform checkpoint = Kit.Child(t, "Checkpoint").transform;
        checkpoint.localPosition = RaceCheckpoint;
        Transform finish = Kit.Child(t, "Finish").transform;
        finish.localPosition = RaceFinish;
        GameObject checkpointBeacon = Kit.Child(checkpoint, "Beacon");
        GameObject finishBeacon = Kit.Child(finish, "Beacon", false);
        return Kit.Add<LocationVictory>("Race", t, r =>
        {
            r.finalDestination = finish;
            r.checkpoints = new[]
            {
                new LocationVictory.RaceCheckpoint
                {
                    location = checkpoint, distance = 3f, pingCheckpointMessage = true,
                    turnOnWhenReached = new[] { finishBeacon }, turnOffWhenReached = new[] { checkpointBeacon }
                }
            };
        });
    }
}
