// Level two ("Level2", LevelData.LevelType.boss): the Vesta Drift (its touch plane, no asteroids), guarded by
// two story bosses. Yama waits ahead of the ship with his own weapons, a flame ball launcher (BossFlameBallLauncher
// firing BossFlameBalls) and a flame pulse that pushes and burns a ship close by (BossFlamePulse); Anubis waits out of
// sight (inactive) with his: a shotgun (BossAnubisShotgun, its pellets a BossBasicWeapon of BossProjectiles fired with
// it) and a bullet hell (BossAnubisBulletHell, whose Uni Bullet Hell shot controller fires rings of BossProjectiles).
// Each takes a health bar from the HUD when it wakes.
//
// The story (flags and chapters in GameData.Progression): the intro is told at once; its end sets introTold, which
// wakes Yama (his startFlag) and is saved on its own (StoryIndividualFlagCheckpoint); Yama's death sets yamaDefeated
// (and finishes him: dieOnFlagSet), which brings Anubis in and tells "anubisArrives", whose flag anubisArrived wakes
// him; his death sets anubisDefeated, which tells "levelComplete": its flag marks the level finished, saves the story
// (StoryCheckpoint) and shows the HUD's return-to-base button. A finished level, entered again, holds no boss.
using UnityEngine;

public static partial class LevelScene
{
    public static Yama Yama;
    public static Anubis Anubis;

    static void BuildBossLevel()
    {
        Asteroids = new Asteroid[0];
        Enemy = null;
        GameObject plane = new GameObject("MovementPlane");
        plane.layer = Prefabs.MovementPlaneLayer;
        plane.AddComponent<BoxCollider>().size = new Vector3(2000f, 0.1f, 2000f);

        // the bosses' holders: Yama's is switched off at the start when he was defeated before, Anubis's on when Yama is
        GameObject yamaGate = new GameObject("YamaGate");
        GameObject anubisGate = new GameObject("AnubisGate");
        anubisGate.SetActive(false);

        Transform story = new GameObject("Story").transform;
        Watcher<DisableObjectsOnStartIfFlagMatches>(story, "YamaDefeatedBefore", "yamaDefeated", true, d =>
        {
            d.disableIfStateAtStart = true;
            d.objectsToDisable = new[] { yamaGate };
        });
        Watcher<TriggerFlagStateStartStory>(story, "IntroStory", "introTold", false, t =>
        {
            t.storyTag = "intro";
            t.delayStart = true;
            t.TimeToStart = 1f;
        });
        Watcher<StoryIndividualFlagCheckpoint>(story, "IntroCheckpoint", "introTold", true, null);
        Watcher<EnableObjectsIfFlagSet>(story, "AnubisArrives", "yamaDefeated", true, e =>
        {
            e.disableIfStateAtStart = true;
            e.enableObjects = new[] { anubisGate };
        });
        Watcher<TriggerFlagStateStartStory>(story, "AnubisArrivesStory", "yamaDefeated", true, t => Once(t, "anubisArrives"));
        Watcher<TriggerFlagStateStartStory>(story, "LevelCompleteStory", "anubisDefeated", true, t => Once(t, "levelComplete"));
        Watcher<LevelCompleteOnFlagSet>(story, "LevelComplete", "levelComplete", true, null);
        Watcher<StoryCheckpoint>(story, "LevelCompleteCheckpoint", "levelComplete", true, null);
        Watcher<EnableObjectsIfFlagSet>(story, "ShowReturnToBase", "levelComplete", true, e => e.enableObjects = new[] { Hud.returnToBaseGO });

        // made after the watchers, so that those start first
        Yama = BuildYama(yamaGate.transform, ShipStart + new Vector3(0f, 0f, 20f));
        Anubis = BuildAnubis(anubisGate.transform, ShipStart + new Vector3(-6f, 0f, 16f));
    }

    static Yama BuildYama(Transform gate, Vector3 at)
    {
        return Boss<Yama>("Yama", gate, at, 400f, y =>
        {
            y.speed = 3f;
            y.rotationSpeed = 2f;
            y.angryMovementSpeed = 4f;
            y.angryRotationSpeed = 3f;
            y.startFlag = "introTold";
            y.setFlagOnDeath = y.dieOnFlagSet = "yamaDefeated";
            y.deathUsesParticleSystem = true;
            y.noAnimationOnDeath = true;
            y.deathRollForceMin = 1f;
            y.deathRollForceMax = 3f;
            y.effectsToUse = new[] { "explosionLarge" };
            y.weapons = new BossWeapon[]
            {
                BossGun<BossFlameBallLauncher>(y.transform, "FlameBalls", BossShot<BossFlameBall>("FlameBall", 60, 10f), 1.2f, 18f, w =>
                {
                    w.clipAmount = 3;
                    w.clipReloadTime = 2f;
                }),
                // its reach a little over the distance where his path agent stops (endReachedDistance 8)
                BossGun<BossFlamePulse>(y.transform, "FlamePulse", null, 3f, 10f, p =>
                {
                    // at full priority within its push distance, none beyond
                    p.priorityCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(p.Range, 1f), new Keyframe(p.Range + 0.5f, 0f));
                    p.pushDistance = p.Range;
                    p.pushForce = 50f;
                    p.pushForceCurve = AnimationCurve.Linear(0f, 1f, 1f, 0.2f);
                    p.damage = 100f;
                    p.activationChance = 0.4f;
                    p.projectileFireTime = 0.5f;
                }),
            };
        });
    }

    static Anubis BuildAnubis(Transform gate, Vector3 at)
    {
        return Boss<Anubis>("Anubis", gate, at, 400f, a =>
        {
            a.speed = 3f;
            a.rotationSpeed = 3f;
            a.slowRotationSpeed = 1f;
            a.startFlag = "anubisArrived";
            a.setFlagOnDeath = a.dieOnFlagSet = "anubisDefeated";
            a.emitDeathEffect = true;
            BossBasicWeapon pellets = BossGun<BossBasicWeapon>(a.transform, "ShotgunPellets", BossShot<BossProjectile>("Pellet", 25, 15f), 2f, 12f, w =>
            {
                w.multiShot = 3;
                w.inaccuracy = 1.5f;
            });
            a.weapons = new BossWeapon[]
            {
                BossGun<BossAnubisShotgun>(a.transform, "Shotgun", null, 2f, 12f, s => s.pairedWith = new BossWeapon[] { pellets }),
                pellets,
                BossGun<BossAnubisBulletHell>(a.transform, "BulletHell", null, 5f, 20f, b =>
                {
                    b.projectileFireTime = 1.5f;
                    // its shot controller (Uni Bullet Hell) fires a ring of these from him
                    b.shotControlScript.m_bulletPrefab = BossShot<BossProjectile>("HellBullet", 20, 8f);
                    b.shotControlScript.m_bulletNum = 16;
                }),
            };
        });
    }

    /// <summary>A story boss at a point facing the ship, asleep (its path agent still) until its start flag is set.</summary>
    public static T Boss<T>(string name, Transform parent, Vector3 at, float health, System.Action<T> setup) where T : BossBase
    {
        return Add<T>(name, parent, b =>
        {
            GameObject go = b.gameObject;
            go.tag = "Enemy";
            go.layer = Prefabs.EnemyLayer;
            go.transform.position = at;
            go.transform.rotation = Quaternion.LookRotation(ShipStart - at);
            go.AddComponent<Animator>();
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.mass = 50f;
            rb.drag = 2f;
            rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            SphereCollider body = go.AddComponent<SphereCollider>();
            body.radius = 2f;
            b.collider = body;
            b.modelMeshes = new[] { Kit.Child(go.transform, "Model").AddComponent<MeshRenderer>() };
            Pathfinding.AIPathAgent agent = go.AddComponent<Pathfinding.AIPathAgent>();
            agent.canMove = agent.canSearch = false;
            agent.endReachedDistance = 8f;
            b.allowSpawnRandomRotation = false;
            b.startHealth = b.health = health;
            b.baseTurretTargetting = 4;
            b.baseturretDamage = 100f;
            b.resourcesToDrop = 5000;
            b.deathEffectTag = "explosionLarge";
            b.deathEffectEmit = 1;
            b.originalScale = Vector3.one;
            setup(b);
        });
    }

    /// <summary>A boss weapon: in reach within range and a 90 degree arc, fireTime between shots.</summary>
    public static T BossGun<T>(Transform boss, string name, GameObject shot, float fireTime, float range, System.Action<T> setup) where T : BossWeapon
    {
        return Add<T>(name, boss, w =>
        {
            BossWeaponStats(w, shot, fireTime, range);
            setup?.Invoke(w);
        });
    }

    /// <summary>What every boss weapon holds: in reach within range and a 90 degree arc, fireTime between shots, its
    /// projectile (none: the weapon makes its own) copied as it fires.</summary>
    public static void BossWeaponStats(BossWeapon w, GameObject shot, float fireTime, float range)
    {
        w.priorityCurve = AnimationCurve.Constant(0f, 1f, 0.5f);
        w.basePriority = 0.1f;
        w.Range = range;
        w.firingArc = 90f;
        w.FireTime = fireTime;
        w.projectileNeedsInstantiation = shot != null;
        w.projectileObject = shot;
        w.projectilesRequired = 6;
        w.projectilesFiredForward = false;
        w.movementSpeed = w.rotationSpeed = 1f;
        w.volumeRangeMin = w.volumeRangeMax = 1f;
        w.pitchRangeMin = w.pitchRangeMax = 1f;
    }

    /// <summary>A boss's projectile (a prefab its weapon copies): a trigger that hurts the player's ship it touches.</summary>
    public static GameObject BossShot<T>(string name, int damage, float speed) where T : BaseEnemyProjectile
    {
        T projectile = Kit.Prefab<T>(name, p =>
        {
            GameObject go = p.gameObject;
            go.layer = Prefabs.EnemyProjectileLayer;
            go.tag = "EnemyProjectile";
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
            p.damage = damage;
            p.speed = speed;
            p.timeToLive = 3f;
            p.hitEffectTag = "playerHit";
            if (p is BossFlameBall ball) ball.speedOverTime = AnimationCurve.Constant(0f, 1f, 1f);
        });
        Prefabs.Unfill(projectile);
        return projectile.gameObject;
    }
}
