// The story levels' scenes, one per level: "Level1" holds level one, "Level2" level two (the boss level,
// LevelBosses.cs); the endless and challenge runs play on "Level1". Each level scene holds beyond its world and
// story: the mothership near the ship's start, with its dock (MothershipDock: flying into it unloads the hold into
// RU, refuels and repairs), the HUD's objective sliders (the bosses' health bars), and the level's objectives (a
// StoryObjective the CombatController lists, fed by the StoryObjectiveController from the level's flags).
// Level one's story also unlocks level two when it is complete (UnlockNextLevel) and saves the story there
// (StoryCheckpoint), so its flags outlast a restart.
using UnityEngine;

public static partial class LevelScene
{
    /// <summary>The level the scene being built holds (its LevelController.levelTag).</summary>
    public static string LevelTag = GameData.LevelOneTag;
    /// <summary>The mothership's dock: a trigger that docks the ship for its hold (RU) and its fuel and repairs.</summary>
    public static MothershipDock Dock;
    /// <summary>The level's objectives on the HUD (CombatController.objectives).</summary>
    public static StoryObjective Objectives;

    /// <summary>Where the mothership lies: behind the ship's start (the ship sets out from it).</summary>
    public static Vector3 MothershipPosition { get { return ShipStart + new Vector3(0f, 0f, -8f); } }

    /// <summary>A level scene: when loaded, it builds that level.</summary>
    static void RegisterLevel(string scene, string levelTag)
    {
        EngineHost.RegisterScene(scene, s =>
        {
            LevelTag = levelTag;
            Build();
        });
    }

    /// <summary>The level's own world and story, then what every level holds.</summary>
    static void BuildLevel(CombatController combat)
    {
        if (LevelTag == GameData.LevelTwoTag)
            BuildBossLevel();
        else
        {
            BuildWorld();
            BuildStory();
            BuildSound();
            BuildLevelOneProgress();
        }
        BuildMothership();
        Hud.objectiveSliders = new[] { ObjectiveSlider("BossHealth1"), ObjectiveSlider("BossHealth2") };
        BuildObjectives(combat);
    }

    /// <summary>A chapter told once: its watcher switches off when the level starts with its flag already set (a
    /// saved story), so a finished level does not tell it again.</summary>
    static void Once(TriggerFlagStateStartStory watcher, string storyTag)
    {
        watcher.storyTag = storyTag;
        watcher.disableIfStateAtStart = true;
    }

    /// <summary>Level one complete: sector two opens and the story and ship are saved.</summary>
    static void BuildLevelOneProgress()
    {
        Transform progress = new GameObject("Progress").transform;
        Watcher<UnlockNextLevel>(progress, "UnlockSectorTwo", "levelComplete", true, u => u.levelTagToUnlock = GameData.LevelTwoTag);
        Watcher<StoryCheckpoint>(progress, "LevelCompleteCheckpoint", "levelComplete", true, null);
    }

    /// <summary>The mothership with its dock, a trigger zone (on Ignore Raycast, as the game's trigger zones) that
    /// touches only bodies.</summary>
    static void BuildMothership()
    {
        GameObject mothership = new GameObject("Mothership");
        mothership.transform.position = MothershipPosition;
        Kit.Child(mothership.transform, "Model").AddComponent<MeshRenderer>();
        Dock = Add<MothershipDock>("Dock", mothership.transform, d =>
        {
            d.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            SphereCollider zone = d.gameObject.AddComponent<SphereCollider>();
            zone.radius = 2.5f;
            zone.isTrigger = true;
            d.resourceDock = true;
            d.fuelDock = true;
        });
    }

    /// <summary>A boss's health bar on the HUD: hidden until a boss takes it (GuiController.GetFreeObjectiveSlider).</summary>
    static ObjectiveSlider ObjectiveSlider(string name)
    {
        ObjectiveSlider slider = Add<ObjectiveSlider>(name, Hud.transform, s => s.Members = new[] { s.objectiveSlider.gameObject, s.text.gameObject });
        slider.gameObject.SetActive(false);
        return slider;
    }

    /// <summary>The level's objectives: the StoryObjective the combat controller shows on the HUD, and the
    /// controller that adds and removes its lines as the level's flags are set.</summary>
    static void BuildObjectives(CombatController combat)
    {
        Objectives = Add<StoryObjective>("Objectives");
        Add<StoryObjectiveController>("ObjectiveLines", Objectives.transform, o =>
        {
            o.objectiveText = GameData.Objectives(LevelTag);
            o.debug = false;
        });
        combat.objectives = new Objective[] { Objectives };
    }
}
