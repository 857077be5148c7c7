// The story level "Level1" (level one's LevelData.levelResource), as its scene holds it: the player's ship with
// its hardpoints and its subsystems' parts, the main camera, the level's controllers and HUD (with its subsystem
// bar), the dialogue, the hub's screens hidden (MothershipGUI), the flag watchers that drive the story, a scout
// waiting in the belt and a few asteroids. ShipController.NewGame("levelOne") loads it.
//
// The subsystems: the HUD's bar (SubsystemLoader) has a place per SubSystemLocation; each loads the button of the
// subsystem the ship fits there (Resources "Subsystem/<SubSystemType>", Prefabs), whose tap calls the ability
// (CombatController.Activate*), which works through its part on the ship (DeathPulse, Cloak, Turbo... the parts the
// combat controller's fields hold). The hub's screens are in the level too, hidden: the cloak asks them when it
// switches off, the challenge screen reads their icons.
//
// The story (flags and chapters in GameData): the intro is told at once; mining the first asteroid tells
// "enemiesArrive", which sets enemiesArrived: the waiting scout starts to hunt and the threat spawner sends
// scouts (and assassins, once the player has mined an asteroid's worth; each carries scrap it drops); destroying two
// scouts (the waiting one and one sent) and an assassin sets enemiesDefeated (SetFlagWhenEnemiesDead),
// which tells "levelComplete"; its flag marks the level finished (LevelCompleteOnFlagSet), stops the spawner
// and shows the HUD's return-to-base button, whose tap is ShipController.ReturnToMenu(true).
//
// The level's progression (the unlock and checkpoint at its end, its objectives, the mothership's dock) and level two,
// "Level2", built by the same code: LevelProgression.cs and LevelBosses.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class LevelScene
{
    public const string SceneName = "Level1";

    /// <summary>Where the ship starts (away from the base at the origin, where the threat spawner sends nothing).</summary>
    public static readonly Vector3 ShipStart = new Vector3(0f, 0f, -10f);

    /// <summary>The player's ship (SetStaticShipObject.ship).</summary>
    public static GameObject Ship;
    /// <summary>The scout waiting in the belt, in the ship's weapon range.</summary>
    public static DummyTarget Enemy;
    /// <summary>The asteroids, each in the mining lasers' range.</summary>
    public static Asteroid[] Asteroids = new Asteroid[0];
    public static GuiController Hud;
    /// <summary>The HUD's return-to-base button (GuiController.returnToBaseGO), shown once levelComplete is set.</summary>
    public static Button ReturnToBase;
    public static ThreatSpawn Spawner;
    /// <summary>The HUD's subsystem bar: the buttons of the subsystems the ship fits, one per location.</summary>
    public static SubsystemLoader SubsystemBar;
    /// <summary>The hub's screens, hidden in the level (they hide themselves outside a menu).</summary>
    public static MothershipGUI Hub;
    /// <summary>The threat (LevelController.currentThreatLevel) from which the spawner sends assassins beside the scouts.</summary>
    public const float AssassinThreat = 40f;
    /// <summary>Scouts destroyed that, with the assassins, set enemiesDefeated: the waiting one and one the threat spawner sends.</summary>
    public const int ScoutsToDestroy = 2;
    /// <summary>Assassins destroyed that, with the scouts, set enemiesDefeated: the level ends once the second kind has come.</summary>
    public const int AssassinsToDestroy = 1;

    public static void Register()
    {
        Prefabs.Register();
        RegisterLevel(SceneName, GameData.LevelOneTag);
        RegisterLevel(GameData.LevelTwoScene, GameData.LevelTwoTag);
    }

    static void Build()
    {
        Prefabs.SetCollisionMatrix();

        Add<LevelController>("LevelController", null, l =>
        {
            l.levelTag = LevelTag;
            l.sceneWidth = 100f;
            l.fuelUsagePerSecond = 5f;
            l.levelResourceMultiplier = 1f;
            l.scrapResourceMultiplier = 1f;
            l.resourcePerAsteroid = 2500;
            l.enemyStafeChangeTimerMin = 5f;
            l.enemyStafeChangeTimerMax = 10f;
            l.minimumSpawnDistance = 5f;
            l.maximumSpawnDistance = 50f;
            List<LevelResource> resources = new List<LevelResource>();
            foreach (var r in Prefabs.LevelResources)
                resources.Add(new LevelResource { resourceType = r.type, rareness = 1f, quantity = 1f, spawnQuantity = 5, isScrapResource = r.scrap });
            l.resources = resources.ToArray();
        });

        CombatController combat = Add<CombatController>("CombatController", null, c =>
        {
            c.OutOfBoundsTotalhealthPercentagePerSecond = 0.05f;
            c.OutOfBoundsDamageTime = 5f;
            c.resourcePercentagePerSecond = 0.2f;
            c.fuelPercentPerSecond = 0.2f;
            c.healthPercentPerSecond = 0.1f;
        });
        Add<EnemyController>("EnemyController");
        Add<PoolManager>("PoolManager");
        Add<ProjectilePool>("ProjectilePool");
        Add<ResourceController>("ResourceController", null, r => r.asteroidMask = 1 << Prefabs.AsteroidsLayer);
        Add<ResourcePool>("ResourcePool", null, r =>
        {
            r.prefabOrbHull = Prefabs.OrbHull;
            r.prefabOrbPower = Prefabs.OrbPower;
            r.prefabOrbBoost = Prefabs.OrbBoost;
            r.prefabOrbSurge = Prefabs.OrbSurge;
        });
        Spawner = Add<ThreatSpawn>("ThreatSpawn", null, t =>
        {
            t.minimumSpawnRadius = 14f;
            t.maximumSpawnRadius = 18f;
            t.spawnDistanceFromBase = 5f;
            // enough threat for the first wave before any RU is mined
            t.threatBonus = 1f;
            // the story lets the waves in (EnableThreatSpawnOnFlagSet)
            t.blockSpawn = true;
            t.waves = new[]
            {
                new ThreatWave
                {
                    name = "Scout ships", typeOfEnemy = EnemyTypes.ScoutShip, waveEnabled = true,
                    minimumThreatLevel = 0f, maximumSpawnThreatLevel = 100f, minimumQuantity = 1, maximumQuantity = 2,
                    maximumSpawnTime = 3f, minimumSpawnTime = 1f, waveTimeMin = 5f, waveTimeMax = 10f, waveTime = 5f,
                    flagTag = string.Empty, unitTint = new Color[0], minScale = 1f, maxScale = 1f,
                    minHealthMultiplier = 1f, maxHealthMultiplier = 1f,
                    waveGivesReward = true, minThreatResources = 200, maxThreatResources = 600, minEnemiesToSplit = 2, maxEnemiesToSplit = 2
                },
                // once the player has mined a while (an asteroid's worth), assassins come too
                new ThreatWave
                {
                    name = "Assassins", typeOfEnemy = EnemyTypes.Assassin, waveEnabled = true,
                    minimumThreatLevel = AssassinThreat, maximumSpawnThreatLevel = 200f, minimumQuantity = 1, maximumQuantity = 2,
                    maximumSpawnTime = 3f, minimumSpawnTime = 1f, waveTimeMin = 8f, waveTimeMax = 15f, waveTime = 8f,
                    flagTag = string.Empty, unitTint = new Color[0], minScale = 1f, maxScale = 1f,
                    minHealthMultiplier = 1f, maxHealthMultiplier = 1f,
                    waveGivesReward = true, minThreatResources = 400, maxThreatResources = 1000, minEnemiesToSplit = 2, maxEnemiesToSplit = 2
                },
            };
        });
        Add<EnemyPoolController>("EnemyPoolController");
        Add<PauseMenu>("PauseMenu");
        new GameObject("EventSystem").AddComponent<EventSystem>();

        Hud = BuildHud();
        BuildDialogue();
        Ship = BuildShip();
        BuildSubsystems(combat);
        ArmSubsystems(combat);
        BuildCamera();
        if (Debug.isDebugBuild) BuildDebugTools();
        BuildLevel(combat);
        SubsystemBar = BuildSubsystemBar();

        GameObject hubCanvas = new GameObject("MothershipCanvas", typeof(RectTransform), typeof(Canvas));
        Hub = MothershipScene.BuildHub(hubCanvas.transform, false);
    }

    // ---- the HUD: GuiController, its death screen and the return-to-base button ----

    static GuiController BuildHud()
    {
        return Add<GuiController>("HUD", null, g =>
        {
            g.gameObject.AddComponent<Canvas>();
            g.shieldWarningPercentage = 0.25f;
            g.hullSparkWarningPercentage = 0.3f;
            g.hullSmokeWarningPercentage = 0.15f;
            g.fuelWarningPercentage = 0.2f;
            g.healthWarningFlash = 0.25f;
            g.messageTime = 1f;
            g.resourceTime = 1f;
            g.dropoffDisplayTimer = 2f;
            g.cargoFullTime = 2f;
            g.waveTime = 3f;
            g.shieldFlasher = Add<ShieldFlasher>("ShieldFlasher", g.transform, f => f.decayRate = 1f);
            g.infoReadOut.gameObject.AddComponent<ContentSizeFitter>();

            // the scene's own death screen and button, in place of the plain panels Kit gave these fields
            GameObject death = Kit.Child(g.transform, "DeathScreen", false);
            DeathScreenGUI screen = Script<DeathScreenGUI>(death, d => { });
            screen.nanoRUReadout.text = "Respawn for *ru* RU";
            screen.useNanocoreButton.onClick.AddListener(screen.UseNanocore);
            g.DeathScreenGO = death;

            GameObject back = Kit.Child(g.transform, "ReturnToBase", false);
            back.AddComponent<RectTransform>();
            ReturnToBase = back.AddComponent<Button>();
            ReturnToBase.onClick.AddListener(() => ShipController.control.ReturnToMenu(true));
            g.returnToBaseGO = back;
            BuildHudControls(g);
        });
    }

    /// <summary>The HUD's subsystem bar: one place per location, each loading the button of the subsystem fitted there
    /// when the bar wakes (ChallengeController loads them itself once it has fitted a mission's loadout).</summary>
    static SubsystemLoader BuildSubsystemBar()
    {
        return Add<SubsystemLoader>("SubsystemBar", Hud.transform, loader =>
        {
            GameObject layout = Kit.Child(loader.transform, "Layout");
            layout.AddComponent<RectTransform>();
            foreach (SubSystemLocation location in System.Enum.GetValues(typeof(SubSystemLocation)))
            {
                GameObject place = Kit.Child(layout.transform, location.ToString());
                place.AddComponent<RectTransform>();
                place.AddComponent<SubSystemPlaceHolder>().location = location;
            }
            loader.layouts = new[]
            {
                new SubsystemLoader.SubSystemLayoutData { name = "Layout", layout = ShipController.control.subSystemLayout, layoutObjects = new[] { layout } }
            };
        });
    }

    // ---- the dialogue: StoryGuiController2 with one avatar per speaker ----

    static void BuildDialogue()
    {
        Add<StoryGuiController2>("StoryGUI", null, s =>
        {
            List<StoryGuiController2.Avatar> avatars = new List<StoryGuiController2.Avatar>();
            foreach (StorySpeaker speaker in System.Enum.GetValues(typeof(StorySpeaker)))
            {
                GameObject portrait = EngineHost.CreatePrefab("Avatar_" + speaker, typeof(RectTransform), typeof(Animator));
                avatars.Add(new StoryGuiController2.Avatar { speaker = speaker, prefab = portrait, prefabMini = portrait });
            }
            s.avatars = avatars.ToArray();
            s.feedItemPrefab = Prefabs.SpeechFeedItem;
            // the holders the portraits and feed lines go under are shown; the text frame shows with a story
            s.leftAvatarHolder.SetActive(true);
            s.rightAvatarHolder.SetActive(true);
            s.feedHolder.SetActive(true);
            s.leftAvatarTextAnimateInTrigger = "LeftIn";
            s.leftAvatarTextAnimateOutTrigger = "LeftOut";
            s.rightAvatarTextAnimateInTrigger = "RightIn";
            s.rightAvatarTextAnimateOutTrigger = "RightOut";
        });
    }

    // ---- the player's ship ----

    static GameObject BuildShip()
    {
        SetStaticShipObject ship = Add<SetStaticShipObject>("PlayerShip", null, s =>
        {
            GameObject go = s.gameObject;
            go.tag = "Player";
            go.layer = Prefabs.PlayerLayer;
            go.transform.position = ShipStart;

            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.mass = 100f;
            rb.drag = 2f;
            rb.angularDrag = 5f;
            rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            go.AddComponent<SphereCollider>().radius = 1f;

            GameObject model = Kit.Child(go.transform, "Model");
            MeshRenderer hull = model.AddComponent<MeshRenderer>();

            BaseEngineTrail trail = Add<BaseEngineTrail>("EngineTrail", go.transform, t =>
            {
                t.mainEngineParticles = new[] { Kit.Child(t.transform, "MainEngine").AddComponent<ParticleSystem>() };
                t.audioStopTime = 0.5f;
            });

            Script<MoveTowards>(go, m =>
            {
                m.engineTrail = trail;
                m.fuelEmptySpeedPenaltyPercentage = 0.3f;
                m.dashEffectTime = 0.5f;
                m.dashFuelUsage = 500f;
                m.audioStopTime = 0.5f;
                m.audioTurnStopTime = 0.5f;
            });
            Script<MovementControl>(go, m =>
            {
                m.MeshLayer = 1 << Prefabs.MovementPlaneLayer;
                m.AsteroidLayer = 1 << Prefabs.AsteroidsLayer;
                m.ResourceLayer = 1 << Prefabs.ResourceLayer;
                m.dashMovementTime = 0.3f;
                m.asteroidAimTime = 0.5f;
            });
            Script<WeaponControl>(go, w =>
            {
                w.asteroidOnlyMask = 1 << Prefabs.AsteroidsLayer;
                w.combinedMask = (1 << Prefabs.AsteroidsLayer) | (1 << Prefabs.PlayerLayer);
            });
            Script<PlayerDiedAnimation>(go, p =>
            {
                p.deathEffectTag = "playerDeath";
                p.hideOnDeath = new[] { model };
            });
            Script<ShipGraphics>(go, g =>
            {
                g.shipMeshRenderer = hull;
                g.maxStunTime = 3f;
            });
            Script<PlayerShieldHit>(go, p => p.shieldLayer = 1 << Prefabs.PlayerLayer);
            Script<CosmeticLoader>(go, l => { l.defaultTrail = trail.gameObject; MothershipScene.CosmeticPoints(l, hull); });

            // the hardpoints: WeaponControl puts the weapon of each one's HardpointData under it
            for (int i = 0; i < GameData.HardpointTags.Length; i++)
            {
                GameObject point = Kit.Child(go.transform, GameData.HardpointTags[i]);
                float angle = i * Mathf.PI * 2f / GameData.HardpointTags.Length;
                point.transform.localPosition = new Vector3(Mathf.Sin(angle) * 0.6f, 0.3f, Mathf.Cos(angle) * 0.6f);
                Hardpoint hardpoint = point.AddComponent<Hardpoint>();
                hardpoint.hardpointTag = GameData.HardpointTags[i];
                hardpoint.hardpointFriendlyName = "Hardpoint " + (i + 1);
            }
        });
        return ship.gameObject;
    }

    /// <summary>A further script on an object being set up: set up, then its engine references still unset filled.</summary>
    static T Script<T>(GameObject go, System.Action<T> setup) where T : Component
    {
        T component = go.AddComponent<T>();
        setup(component);
        Kit.Fill(component);
        Prefabs.Unfill(component);
        return component;
    }

    /// <summary>Kit.Add, leaving the [HideInInspector] fields empty as the scene does (Prefabs.Unfill) and without
    /// the objects Kit made for references the setup pointed elsewhere (Prefabs.Tidy).</summary>
    static T Add<T>(string name, Transform parent = null, System.Action<T> setup = null) where T : Component
    {
        return Kit.Add<T>(name, parent, c =>
        {
            Prefabs.Unfill(c);
            setup?.Invoke(c);
            Prefabs.Tidy(c);
        });
    }

    // ---- the ship's subsystems: the part of each ability CombatController.Activate* uses, in its fields ----

    static void BuildSubsystems(CombatController combat)
    {
        Transform ship = Ship.transform;
        MeshRenderer hull = Ship.GetComponent<ShipGraphics>().shipMeshRenderer;
        int enemies = 1 << Prefabs.EnemyLayer;

        // the turbo (ShipController also reads its multipliers on every speed and boost question)
        combat.turboWeapon = Add<Turbo>("Turbo", ship);
        combat.deathPulseWeapon = Add<DeathPulse>("DeathPulse", ship, d =>
        {
            d.startSize = 1f;
            d.endSize = 25f;
            d.maxTime = 1.5f;
            d.particleEmitAmount = 50;
            d.projectileKillEffect = "projectileDeath";
            // the wave hurts the enemies and destroys the enemy shots it can (pointDefenseCanKill)
            d.enemyLayer = enemies | 1 << Prefabs.EnemyProjectileLayer;
        });
        combat.cloakWeapon = Add<Cloak>("Cloak", ship, c =>
        {
            c.boatMeshRenderer = hull;
            c.cloakMaterial = new Material(Shader.Find("Standard")) { name = "Cloak" };
            c.enableClips = new[] { GameData.Clip("cloakOn") };
            c.disableClips = new[] { GameData.Clip("cloakOff") };
            c.volumeRangeMin = c.volumeRangeMax = 1f;
            c.pitchRangeMin = c.pitchRangeMax = 1f;
        });
        combat.shotgunWeapon = Add<ShotgunWeapon>("Shotgun", ship);
        combat.forwardBeamWeapon = Add<ForwardBeamWeapon>("ForwardBeam", ship, f =>
        {
            f.level1BeamWidth = 1f;
            f.level2BeamWidth = 1.5f;
            f.level3BeamWidth = 2f;
            f.level1BeamTime = 1f;
            f.level2BeamTime = 1.5f;
            f.level3BeamTime = 2f;
            f.level1HitEffectString = f.level2HitEffectString = f.level3HitEffectString = "enemyHit";
        });
        combat.teleportWeapon = Add<Teleport>("Teleport", ship, t =>
        {
            t.delayTeleportTime = 0.5f;
            t.delayMovementTime = 0.5f;
            t.delayArrivalTime = 1f;
            t.shipCollider = Ship.GetComponent<Collider>();
            t.disableMeshes = new[] { hull };
            t.weaponLocation = Ship;
            t.disableAntenna = Kit.Child(ship, "Antenna");
        });
        combat.mineWeapon = Add<MineWeapon>("Mines", ship, m =>
        {
            m.mineLevelOne = m.mineLevelTwo = m.mineLevelThree = Mine("Mine", 300f, false);
            m.birthEffectString = "explosionSmall";
        });
        combat.quantumMineWeapon = Add<QuantumMineWeapon>("QuantumMines", ship, m =>
        {
            m.mineLevelOne = m.mineLevelTwo = m.mineLevelThree = Mine("QuantumMine", 500f, true);
            m.birthEffectString = "explosionSmall";
        });
        combat.deployableTurretWeapon = Add<DeployableTurretWeapon>("DeployableTurrets", ship);
        combat.blackHoleGeneratorWeapon = Add<BlackholeLauncher>("BlackHoleGenerator", ship, b => b.blackholeweapon = BuildBlackhole());
        combat.phasebooster = Add<PhaseBoost>("PhaseBoost", ship, p =>
        {
            p.asteroidLayer = 1 << Prefabs.AsteroidsLayer;
            p.blockEnemyFireLayer = 1 << Prefabs.BlockEnemyFireLayer;
            p.enemyLayer = enemies;
            p.pathWidth = 2f;
            p.enemyHitEffectString = "enemyHit";
        });
        combat.overclockWeapon = Add<Overclock>("Overclock", ship);
        combat.temporalFieldWeapon = Add<TemporalFieldWeapon>("TemporalField", ship);
        combat.targetAcquisitionWeapon = Add<TargetAcquisitionWeapon>("TargetAcquisition", ship);
        GameObject rocket = Prefabs.Shot(WeaponType.Missile1);
        combat.rocketBarrageWeapon = Add<RocketBarrageWeapon>("RocketBarrage", ship, r =>
        {
            r.level1ProjectilePrefab = r.level2ProjectilePrefab = r.level3ProjectilePrefab = rocket;
            r.level1ProjectileCount = 4;
            r.level2ProjectileCount = 6;
            r.level3ProjectileCount = 8;
            r.level1FireEffectTag = r.level2FireEffectTag = r.level3FireEffectTag = "missileMuzzle";
            r.firingPositionXVariance = 0.5f;
            r.firingRotationYVariance = 30f;
        });
        combat.ionStormWeapon = Add<IONStormWeapon>("IONStorm", ship, i =>
        {
            i.enemyLayer = enemies;
            i.level1HitEffect = i.level2HitEffect = i.level3HitEffect = "enemyHit";
        });

        // the missiles of the mothership strike leave from the base, at the origin
        Transform launchSite = new GameObject("MothershipStrikeLaunchSite").transform;
        combat.mothershipStrikeWeapon = Add<MothershipStrikeWeapon>("MothershipStrike", ship, m =>
        {
            m.launcherLocation = launchSite;
            m.radius = 5f;
            m.fireRadius = 3f;
            m.launcher = Add<MothershipStrikeLauncherHandler>("Launcher", m.transform, h =>
            {
                h.missileUpTimer = 1f;
                h.missileUpTarget = new Vector3(0f, 30f, 0f);
                h.missileDownStart = new Vector3(0f, 30f, 0f);
                h.dotTimer = 1f;
                h.missileDownTimer = 0.5f;
                h.missileSplashRange = 5f;
                h.enemyMask = enemies;
                h.rocketTrailEffectString = "missileTrail";
                h.explosionEffectString = "explosionLarge";
            }).gameObject;
            // a template: each launch is a copy of it
            m.launcher.SetActive(false);
        });

        // the point defence drone: dropped behind the ship when used, gone after its time
        combat.pointDefenseWeapon = Add<PointDefenseWeapon>("PointDefense", null, p =>
        {
            p.enemyProjectileMask = 1 << Prefabs.EnemyProjectileLayer;
            p.destroyEffect = "explosionSmall";
            p.projectileKillEffect = "projectileDeath";
        });
        combat.pointDefenseWeapon.gameObject.SetActive(false);
    }

    /// <summary>The mine the ship drops (a prefab): an enemy touching it sets it off, hurting the enemies around it; the
    /// quantum mine first pulls them in.</summary>
    static GameObject Mine(string name, float damage, bool quantum)
    {
        return Kit.Prefab<DeployableMine>(name, m =>
        {
            m.gameObject.layer = Prefabs.PlayerProjectileLayer;
            SphereCollider trigger = m.gameObject.AddComponent<SphereCollider>();
            trigger.radius = 1.5f;
            trigger.isTrigger = true;
            m.deathEffectString = "explosionLarge";
            m.damage = damage;
            m.useQuantumBonus = quantum;
            m.effectRange = 4f;
            m.pullForce = quantum ? 300f : 0f;
            m.pullRadius = 6f;
            m.hitEffect = 1 << Prefabs.EnemyLayer;
            m.soundDelay = 0.2f;
            m.audioClips = new[] { GameData.Clip("mineExplosion") };
            m.volumeRangeMin = m.volumeRangeMax = 1f;
            m.pitchRangeMin = m.pitchRangeMax = 1f;
        }).gameObject;
    }

    /// <summary>The black hole the abyss generator opens (FieldWeapons holds it, hidden until opened): it pulls and hurts
    /// the enemies inside its trigger.</summary>
    static BlackholeWeapon BuildBlackhole()
    {
        FieldWeapons fields = Add<FieldWeapons>("FieldWeapons");
        BlackholeWeapon hole = Add<BlackholeWeapon>("Blackhole", fields.transform, b =>
        {
            b.gameObject.layer = Prefabs.PlayerProjectileLayer;
            SphereCollider trigger = b.gameObject.AddComponent<SphereCollider>();
            trigger.radius = 15f;
            trigger.isTrigger = true;
            b.pullDistance = 15f;
            b.pullForce = 10f;
            // a share of the upgrade table's pull force (tens of thousands): a pull the enemies can be drawn in by
            b.pullforceCurve = AnimationCurve.Linear(0f, 0.0002f, 1f, 0f);
            b.damageCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            b.damageDistance = 5f;
            b.maxDamagePerSecond = 100f;
        });
        hole.gameObject.SetActive(false);
        return hole;
    }

    // ---- the main camera: a rig that follows the ship, the camera under it ----

    static void BuildCamera()
    {
        Add<CameraFollow>("CameraRig", null, f =>
        {
            f.isMainCamera = true;
            // it follows the ship (not a holder made for the field)
            f.target = Ship.transform;
            f.transform.position = ShipStart + new Vector3(0f, 26f, -15f);
            f.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
            GameObject cam = Kit.Child(f.transform, "Main Camera");
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.fieldOfView = 40f;
            cam.AddComponent<AudioListener>();
            cam.AddComponent<FrustrumLocation>();
            cam.AddComponent<EZCameraShake.CameraShaker>();
        });
    }

    // ---- the belt: the touch plane, the asteroids and the waiting scout ----

    static void BuildWorld()
    {
        GameObject plane = new GameObject("MovementPlane");
        plane.layer = Prefabs.MovementPlaneLayer;
        plane.AddComponent<BoxCollider>().size = new Vector3(2000f, 0.1f, 2000f);

        Vector3[] rocks = { new Vector3(-5f, 0f, 2f), new Vector3(-7f, 0f, -3f), new Vector3(-3f, 0f, 7f) };
        Asteroids = new Asteroid[rocks.Length];
        for (int i = 0; i < rocks.Length; i++)
        {
            Vector3 at = ShipStart + rocks[i];
            Asteroids[i] = Add<Asteroid>("Asteroid" + (i + 1), null, a =>
            {
                a.gameObject.layer = Prefabs.AsteroidsLayer;
                a.transform.position = at;
                a.gameObject.AddComponent<SphereCollider>().radius = 1f;
                Kit.Child(a.transform, "Model").AddComponent<MeshRenderer>();
                a.health = a.startHealth = 100f;
                a.resourceQuantity = 2500;
                a.explodeEffectTag = "asteroidExplosion";
                a.RotateObject = true;
                a.startRandomRotation = true;
                // the first asteroid mined tells the enemies' arrival
                SetFlagOnAsteroidExplosion watcher = a.gameObject.AddComponent<SetFlagOnAsteroidExplosion>();
                watcher.flag = "firstAsteroidMined";
                watcher.triggerState = true;
                watcher.setFlagToOnDeath = true;
            });
        }

        // the waiting scout: placed, holding still (ignoreMovementAI) until the story wakes it
        GameObject prefab = (GameObject)Resources.Load("Enemy/" + EnemyTypes.ScoutShip, typeof(GameObject));
        GameObject holder = new GameObject("WaitingScout");
        holder.SetActive(false);
        GameObject scout = Object.Instantiate(prefab, holder.transform);
        scout.transform.position = ShipStart + new Vector3(8f, 0f, 6f);
        Enemy = scout.GetComponent<DummyTarget>();
        Enemy.ignoreMovementAI = true;
        Enemy.strafeForce = 0f;
        Enemy.allowSpawnRandomRotation = false;
        holder.SetActive(true);
    }

    // ---- the story: the flag watchers ----

    static void BuildStory()
    {
        Transform story = new GameObject("Story").transform;

        Watcher<TriggerFlagStateStartStory>(story, "IntroStory", "introTold", false, t =>
        {
            t.storyTag = "intro";
            t.delayStart = true;
            t.TimeToStart = 1f;
        });
        Watcher<TriggerFlagStateStartStory>(story, "EnemiesArriveStory", "firstAsteroidMined", true, t => Once(t, "enemiesArrive"));
        Watcher<EnableEnemyMovementOnTrigger>(story, "WakeScout", "enemiesArrived", true, e => e.enemiesToActivate = new BaseEnemy[] { Enemy });
        Watcher<EnableThreatSpawnOnFlagSet>(story, "StartWaves", "enemiesArrived", true, null);
        Watcher<SetFlagWhenEnemiesDead>(story, "ScoutsDestroyed", "enemiesDefeated", true, w =>
        {
            w.disableIfStateAtStart = true;
            w.setFlagTo = true;
            w.enemyCount = new[]
            {
                new SetFlagWhenEnemiesDead.EnemyDeath { type = EnemyTypes.ScoutShip, quantity = ScoutsToDestroy },
                new SetFlagWhenEnemiesDead.EnemyDeath { type = EnemyTypes.Assassin, quantity = AssassinsToDestroy },
            };
        });
        Watcher<TriggerFlagStateStartStory>(story, "LevelCompleteStory", "enemiesDefeated", true, t => Once(t, "levelComplete"));
        Watcher<DisableThreatSpawnOnFlagSet>(story, "StopWaves", "levelComplete", true, null);
        Watcher<LevelCompleteOnFlagSet>(story, "LevelComplete", "levelComplete", true, null);
        Watcher<EnableObjectsIfFlagSet>(story, "ShowReturnToBase", "levelComplete", true, e => e.enableObjects = new[] { Hud.returnToBaseGO });
    }

    static T Watcher<T>(Transform parent, string name, string flag, bool state, System.Action<T> setup) where T : BaseFlagWatcher
    {
        return Add<T>(name, parent, w =>
        {
            w.flag = flag;
            w.triggerState = state;
            setup?.Invoke(w);
        });
    }
}
