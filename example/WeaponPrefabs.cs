// The weapons beyond the pulse laser, missile launcher, mining laser and tractor beam: a prefab per weapon the
// scripts implement ("Weapon/<WeaponType>", WeaponControl) and the projectile it fires ("Projectile/<WeaponType>",
// ProjectilePool), at their first level, in the plainest working form: the turret script with its barrels, the
// projectile script with its model, trigger and body; the effects are the pooled ones the scene already has.
// Which turret fires which projectile is the prefabs' choice, as the inspector made it: the mass driver fires the
// mass accelerator's bullets, the railgun's slugs (its Railgun type) and the autocannon's rockets; the deployer lays
// mines and launches orbs; the generic barrels (sabot, EMP) fire the sabot, the bleeder, the EMP orb and the
// artillery shell. The deployable turrets of the subsystems ("Subsystem/DeployableTurret/<level name>") are the
// deployed copies of these weapons, standing on their own (isStaticTurret).
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>The curve the hellfire rockets fly along (MissileBarrageProjectile.SetCurves): out from their line and back.</summary>
    static readonly AnimationCurve RocketArc = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

    /// <summary>Registers the further weapons, their projectiles and the deployable turrets. Prefabs.Register calls it.</summary>
    static void RegisterArsenal()
    {
        Missile(WeaponType.Missile2, 20f, 1.6f, 40f);
        Rocket(WeaponType.Missile2, 90f);
        MiningLaser(WeaponType.MiningLaser2, 60f);
        TractorBeam(WeaponType.TractorBeam2, 14f);

        Weapon<MassTurret>(WeaponType.MassAccel1, BasicWeaponType.MassAcc, 15f, 0.6f, 3f, 15f, MassDriver(WeaponType.MassAccel1));
        Bullet(WeaponType.MassAccel1, 30f);
        Weapon<MassTurret>(WeaponType.Railgun1, BasicWeaponType.Railgun, 18f, 2f, 8f, 40f, MassDriver(WeaponType.Railgun1));
        Slug(WeaponType.Railgun1, 18f, 60f, 3);
        Weapon<MassTurret>(WeaponType.Autocannon1, BasicWeaponType.Autocannon, 14f, 0.4f, 3f, 10f, MassDriver(WeaponType.Autocannon1));
        Shell<DumbfireRocket>(WeaponType.Autocannon1, 0.3f, r =>
        {
            Flies(r, 15f, BaseProjectile.DamageType.Normal, 25f, 1f, 0.1f, "missileHit");
            r.splashDamage = 8f;
            r.splashRange = 2f;
            r.particleHitPoint = r.transform;
            r.rocket = ModelPart(r.gameObject);
            r.trailPosition = r.transform;
            r.trailEffectTag = "missileTrail";
            r.splashEffectTag = "explosionSmall";
        });

        Weapon<PlasmaTurret>(WeaponType.PlasmaPulse1, BasicWeaponType.Plasma, 15f, 1f, 4f, 20f, (t, barrels) =>
        {
            t.projectileType = WeaponType.PlasmaPulse1;
            t.firePosition = barrels[0];
            t.fireAnimationString = "Fire";
            t.fireEffectTag = "laserMuzzle";
            t.laserSoundClips = new[] { GameData.Clip("plasma") };
        });
        Shell<PlasmaBolt>(WeaponType.PlasmaPulse1, 0.4f, b =>
        {
            Flies(b, 45f, BaseProjectile.DamageType.Energy, 20f, 1.2f, 0.1f, "laserHit");
            b.particleHitPoint = b.transform;
            b.ball = ModelPart(b.gameObject);
            b.travelEffectTag = string.Empty;
        });

        Weapon<IonTurret>(WeaponType.IonCannon1, BasicWeaponType.IonBeam, 15f, 3f, 10f, 30f, (t, barrels) =>
        {
            t.firePosition = barrels[0];
            t.ionHitEffectTag = "laserHit";
            t.fireAnimationString = "Fire";
            t.endLength = 15f;
            t.fullLengthTime = 0.3f;
            t.rotationSpeed = 5f;
            t.maxAnglePerSecond = 90f;
            t.FireTime = 1.5f;
            t.damagePerSecond = 40f;
            t.hitRadius = 0.5f;
        });
        // the pool loads a projectile for each fitted weapon of the types it lists, the ion beam's too (it fires none)
        LaserBolt(WeaponType.IonCannon1, 0f);

        Weapon<QTTurret>(WeaponType.QuantumTorpedo1, BasicWeaponType.Torpedo, 18f, 3f, 15f, 50f, Barrels<QTTurret>(WeaponType.QuantumTorpedo1, "missileMuzzle"));
        Shell<QuantumTorpedo>(WeaponType.QuantumTorpedo1, 0.4f, q =>
        {
            Flies(q, 80f, BaseProjectile.DamageType.Missile, 12f, 3f, 0.6f, "missileHit");
            q.pullRadius = 5f;
            q.pullForce = 3f;
            q.pullWaitTime = 0.1f;
            q.explosionRadius = 3f;
            q.explosionWaitTime = 0.3f;
            q.homingSpeed = 0f;
            Trailed(q);
            q.explosionParticleTag = "explosionLarge";
        });

        Weapon<SabotTurret>(WeaponType.FusionSabot1, BasicWeaponType.Sabot, 16f, 1.5f, 6f, 30f, Barrels<SabotTurret>(WeaponType.FusionSabot1, "laserMuzzle"));
        Shell<Sabot>(WeaponType.FusionSabot1, 0.3f, s =>
        {
            Flies(s, 50f, BaseProjectile.DamageType.Physical, 30f, 1f, 0.1f, "enemyHit");
            s.explosionRadius = 3f;
            s.explosionDamage = 20f;
            Trailed(s);
            s.explosionParticleTag = "explosionSmall";
        });

        Weapon<AntimatterTurret>(WeaponType.AntimatterTorpedo1, BasicWeaponType.Antimatter, 18f, 4f, 20f, 60f, Barrels<AntimatterTurret>(WeaponType.AntimatterTorpedo1, "missileMuzzle"));
        Shell<AntimatterTorpedo>(WeaponType.AntimatterTorpedo1, 0.4f, a =>
        {
            Flies(a, 0f, BaseProjectile.DamageType.Heavy, 12f, 3f, 0.5f, "enemyHit");
            a.splashDamage = 100f;
            a.splashRange = 3f;
            a.splashDelay = 0.1f;
            a.particleHitPoint = a.transform;
            a.model = ModelPart(a.gameObject);
            a.trailPosition = new[] { a.transform };
            a.trailParticleTag = "missileTrail";
            a.splashEffectTag = "explosionLarge";
        });

        Weapon<RailSwarmTurret>(WeaponType.Railswarm1, BasicWeaponType.Railswarm, 16f, 2.5f, 10f, 40f, (t, barrels) =>
        {
            t.projectileToFire = WeaponType.Railswarm1;
            t.firingPositions = barrels;
            t.muzzleEffectPositions = barrels;
            t.muzzleEffectTag = "laserMuzzle";
            t.mainMuzzleEffectTag = "laserMuzzle";
            t.FireAnimationName = "Fire";
            t.beamSpread = 1.5f;
        }, 3);
        Slug(WeaponType.Railswarm1, 16f, 20f, 2);

        Weapon<MissileBarrageTurret>(WeaponType.RocketBarrage1, BasicWeaponType.RocketBarrage, 18f, 0.3f, 4f, 30f, (t, barrels) =>
        {
            Barrels<MissileBarrageTurret>(WeaponType.RocketBarrage1, "missileMuzzle")(t, barrels);
            t.rocketCurves = t.rocketXCurves = new[] { RocketArc };
            t.clipSize = 4;
            t.clipReloadTimer = 2f;
        });
        Shell<MissileBarrageProjectile>(WeaponType.RocketBarrage1, 0.3f, m =>
        {
            Flies(m, 25f, BaseProjectile.DamageType.Missile, 15f, 3f, 0.1f, "missileHit");
            m.explosionRadius = 2f;
            m.curveMultiplier = m.xCurveMultiplier = 1f;
            Trailed(m);
        });

        Weapon<EMPTurret>(WeaponType.EMP1, BasicWeaponType.EMP, 15f, 4f, 10f, 20f, Barrels<EMPTurret>(WeaponType.EMP1, "laserMuzzle"));
        Shell<EMPOrb>(WeaponType.EMP1, 0.4f, e =>
        {
            Flies(e, 20f, BaseProjectile.DamageType.Energy, 15f, 2f, 0.1f, "explosionSmall");
            e.stunRadius = 3f;
            e.stunTime = 2f;
            Trailed(e);
        });

        Weapon<LightningTower>(WeaponType.Lightning1, BasicWeaponType.Lightning, 14f, 0f, 6f, 40f, (t, barrels) => Lightning(t, barrels[0]));
        LightningBeam(WeaponType.Lightning1);

        Weapon<DeployerTurret>(WeaponType.Minelayer1, BasicWeaponType.Mine, 14f, 3f, 8f, 30f, Deployer(WeaponType.Minelayer1));
        Lob<PlayerMine>(WeaponType.Minelayer1, 0.5f, 0.5f, m =>
        {
            Flies(m, 0f, BaseProjectile.DamageType.Heavy, 0f, 3f, 0.5f, "enemyHit");
            m.splashDamage = 60f;
            m.splashRange = 3f;
            m.startForce = 15f;
            m.model = ModelPart(m.gameObject);
            m.splashEffectTag = "explosionSmall";
        });
        Weapon<DeployerTurret>(WeaponType.OrbLauncher1, BasicWeaponType.Orb, 14f, 5f, 10f, 30f, Deployer(WeaponType.OrbLauncher1));
        Lob<PlayerOrb>(WeaponType.OrbLauncher1, 8f, 2f, o =>
        {
            Flies(o, 40f, BaseProjectile.DamageType.Energy, 0f, 6f, 0.5f, "laserHit");
            o.startForce = 10f;
            o.maxRange = 8f;
            o.setupDelay = 0.3f;
            o.laserEffectInterval = 0.2f;
            o.col = o.GetComponent<Collider>();
            o.enemyLayer = 1 << EnemyLayer;
            o.model = ModelPart(o.gameObject);
            o.orbMuzzle = o.transform;
            o.muzzleEffectTag = "laserMuzzle";
            o.despawnEffectTag = "explosionSmall";
        });

        Weapon<SabotTurret>(WeaponType.Bleeder1, BasicWeaponType.Bleeder, 15f, 3f, 6f, 30f, Barrels<SabotTurret>(WeaponType.Bleeder1, "laserMuzzle"));
        Shell<BleederProjectile>(WeaponType.Bleeder1, 0.3f, b =>
        {
            Flies(b, 40f, BaseProjectile.DamageType.Physical, 25f, 4f, 0.5f, "enemyHit");
            b.damageRampTime = 1f;
            b.model = ModelPart(b.gameObject);
            b.spikeModel = Kit.Child(b.transform, "Spike", false);
            b.bleedEffectInterval = 0.3f;
            b.bleedEffectLocation = b.trailEffectLocation = b.transform;
            b.bleedEffectTag = "enemyHit";
            b.trailEffectTag = "missileTrail";
            b.despawnEffectTag = "explosionSmall";
        });

        Weapon<EMPTurret>(WeaponType.TemporalArtillery1, BasicWeaponType.Artillery, 18f, 3f, 10f, 40f, Barrels<EMPTurret>(WeaponType.TemporalArtillery1, "missileMuzzle"));
        Shell<ArtilleryShell>(WeaponType.TemporalArtillery1, 0.4f, a =>
        {
            Flies(a, 20f, BaseProjectile.DamageType.Heavy, 12f, 3f, 0.5f, "explosionSmall");
            a.splashDamage = 40f;
            a.splashRange = 3f;
            a.yCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 3f), new Keyframe(1f, 0f));
            a.timeSlowLength = 2f;
            a.timeSlowAmount = 0.3f;
            a.model = ModelPart(a.gameObject);
            a.hitEffectPosition = a.trailEffectLocation = a.transform;
            a.trailEffectTag = "missileTrail";
            a.splashEffectTag = "explosionLarge";
        });

        Weapon<FlamerTurret>(WeaponType.Flamer1, BasicWeaponType.Flame, 12f, 0f, 4f, 40f, (t, barrels) =>
        {
            Burns(t, barrels);
            t.FlameThrowerAngle = 20f;
        });
        Weapon<ThermalLanceTurret>(WeaponType.ThermalLance1, BasicWeaponType.Ice, 12f, 0f, 4f, 30f, (t, barrels) =>
        {
            Burns(t, barrels);
            t.lanceAngle = 10f;
            t.chillPerSecond = 0.5f;
        });

        Weapon<VulkanTurret>(WeaponType.VulkanAreaDefense1, BasicWeaponType.Vulkan, 8f, 0f, 5f, 1f, (t, barrels) =>
        {
            // its trigger finds the enemy shots in its range; its fire's particles strike the shot it aims at
            Sphere(t.gameObject, 8f, true);
            t.firingPositions = t.muzzleEffectPositions = barrels;
            t.muzzleEffectTag = "laserMuzzle";
            t.hitEffectTag = "projectileDeath";
            GameObject aim = Kit.Child(t.transform, "VulkanCollider");
            t.vulkanColliderTransform = aim.transform;
            t.vulkanCollider = Sphere(aim, 1f, true);
            t.vulkanCollider.enabled = false;
            ParticleSystem fire = Kit.Child(barrels[0], "Fire").AddComponent<ParticleSystem>();
            Spray(fire, true);
            ParticleSystem.TriggerModule trigger = fire.trigger;
            trigger.enabled = true;
            trigger.SetCollider(0, t.vulkanCollider);
            VulkanWeaponSystem system = fire.gameObject.AddComponent<VulkanWeaponSystem>();
            system.controller = t;
            system.enemyProjectileMask = 1 << EnemyProjectileLayer;
            system.searchDistance = 1f;
            t.fireSystems = new[] { fire };
        });

        Weapon<ReclaimerTurret>(WeaponType.Reclaimer1, BasicWeaponType.Reclaimer, 12f, 1f, 0f, 0f, (t, barrels) =>
        {
            t.efficiency = 0.5f;
            t.cap = 0.2f;
        });

        RegisterDeployables();
        RegisterDrones();
    }

    // ---- building blocks ----

    /// <summary>A weapon prefab "Weapon/&lt;type&gt;": the turret script with its firing stats, its barrels in front
    /// (children "Barrel0"...), then its own setup; the engine parts it still lacks are filled (Kit.Fill).</summary>
    static T Weapon<T>(WeaponType type, BasicWeaponType basic, float range, float coolDown, float fuelUsage, float turretDamage,
        System.Action<T, Transform[]> setup, int barrels = 1) where T : BaseWeapon
    {
        GameObject go = Asset(type.ToString());
        Transform[] points = new Transform[barrels];
        for (int i = 0; i < barrels; i++)
        {
            points[i] = Kit.Child(go.transform, "Barrel" + i).transform;
            points[i].localPosition = new Vector3(0.15f * (i - (barrels - 1) / 2f), 0f, 0.4f);
        }
        T turret = Add<T>(go, t =>
        {
            t.weaponType = type;
            t.basicWeaponType = basic;
            t.range = range;
            t.coolDown = coolDown;
            t.randomCooldownRange = 0.1f;
            t.fuelUsage = fuelUsage;
            t.projectileCount = barrels;
            t.turretDamage = turretDamage;
            setup(t, points);
        });
        Resources.Register("Weapon/" + type, go);
        return turret;
    }

    /// <summary>The flamer's and the lance's setup (the fields have the same names on both): they burn on while they
    /// fire (no random pause between their frames), each barrel's rays striking the enemies they meet.</summary>
    static void Burns(dynamic t, Transform[] barrels)
    {
        t.randomCooldownRange = 0f;
        t.firingPositions = barrels;
        t.muzzleEffectPositions = barrels;
        t.FireAnimationName = "Fire";
        t.hitEffectString = "enemyHit";
        t.blockedBy = (LayerMask)(1 << EnemyLayer);
        t.hitRadius = 0.3f;
        t.damageDelay = 0.1f;
        t.damageSpikes = 3;
    }

    /// <summary>A spray of particles straight ahead (in the world, a hundred a second) that hit what they meet, quiet
    /// until played: looping (a stream) or one short burst.</summary>
    public static void Spray(ParticleSystem spray, bool stream)
    {
        ParticleSystem.MainModule main = spray.main;
        main.playOnAwake = false;
        main.loop = stream;
        main.duration = 0.2f;
        main.simulationSpace = ParticleSystemSimulationSpace.World;
        main.startSpeed = 30f;
        main.startLifetime = 0.5f;
        ParticleSystem.EmissionModule emission = spray.emission;
        emission.rateOverTime = 100f;
    }

    /// <summary>The setup of the turrets that fire their projectile from barrels with a muzzle flash (the fields have
    /// the same names on each of these scripts).</summary>
    static System.Action<T, Transform[]> Barrels<T>(WeaponType projectile, string muzzleEffect) where T : BaseWeapon
    {
        return (t, barrels) =>
        {
            dynamic d = t;
            d.projectileToFire = projectile;
            d.firingPositions = barrels;
            d.muzzleEffectPositions = barrels;
            d.muzzleEffectTag = muzzleEffect;
            d.FireAnimationName = "Fire";
            d.inaccuracy = 0.2f;
        };
    }

    static System.Action<MassTurret, Transform[]> MassDriver(WeaponType projectile)
    {
        return (t, barrels) =>
        {
            t.projectileToFire = projectile;
            t.firingPositions = t.muzzleEffectPositions = barrels;
            t.muzzleEffectTag = "laserMuzzle";
            t.FireAnimationName = "Fire";
            t.inaccuracy = 0.2f;
            t.massFireSoundClips = new[] { GameData.Clip("massDriver") };
        };
    }

    /// <summary>The deployer: a round shown in each barrel, fired and grown back.</summary>
    static System.Action<DeployerTurret, Transform[]> Deployer(WeaponType projectile)
    {
        return (t, barrels) =>
        {
            Barrels<DeployerTurret>(projectile, "missileMuzzle")(t, barrels);
            t.projectileRespawnPercent = 0.5f;
            t.barrelProjectiles = new GameObject[barrels.Length];
            for (int i = 0; i < barrels.Length; i++)
                t.barrelProjectiles[i] = Kit.Child(barrels[i], "Round");
        };
    }

    /// <summary>A projectile's damage (of its type), speed, lifetime unspent, time from a hit back to the pool, and hit effect.</summary>
    static void Flies(BaseProjectile p, float damage, BaseProjectile.DamageType type, float speed, float lifeTime, float despawn, string hitEffect)
    {
        p.damage = damage;
        p.typeOfDamage = type;
        p.speed = speed;
        p.LifeTime = lifeTime;
        p.despawnTimer = despawn;
        p.hitEffectTag = hitEffect;
    }

    /// <summary>The parts of a torpedo-like projectile: its model, its hit point and the trail it leaves (fields of the
    /// same names on each of these scripts).</summary>
    static void Trailed(dynamic p)
    {
        p.particleHitPoint = p.transform;
        p.model = ModelPart(p.gameObject);
        p.trailPosition = p.transform;
        p.trailParticleTag = "missileTrail";
    }

    /// <summary>A projectile "Projectile/&lt;type&gt;" that flies by itself: a trigger on the player's projectile layer,
    /// on a kinematic body.</summary>
    static T Shell<T>(WeaponType type, float radius, System.Action<T> setup) where T : BaseProjectile
    {
        GameObject go = Asset(type.ToString(), PlayerProjectileLayer, "PlayerProjectile");
        Sphere(go, radius, true);
        Body(go, 0.1f, 0f, true);
        T shot = Add<T>(go, setup);
        Resources.Register("Projectile/" + type, go);
        return shot;
    }

    /// <summary>A projectile thrown by a force (mine, orb): a trigger on a free body that slows down.</summary>
    static T Lob<T>(WeaponType type, float radius, float drag, System.Action<T> setup) where T : BaseProjectile
    {
        GameObject go = Asset(type.ToString(), PlayerProjectileLayer, "PlayerProjectile");
        Sphere(go, radius, true);
        Rigidbody rb = Body(go, 1f, drag);
        T shot = Add<T>(go, s =>
        {
            // both scripts name their body rb
            ((dynamic)s).rb = rb;
            setup(s);
        });
        Resources.Register("Projectile/" + type, go);
        return shot;
    }

    static void Bullet(WeaponType type, float damage)
    {
        Shell<MassBullet>(type, 0.3f, b =>
        {
            Flies(b, damage, BaseProjectile.DamageType.Physical, 30f, 0.8f, 0.1f, "laserHit");
            b.particleHitPoint = b.transform;
            b.line = ModelPart(b.gameObject);
        });
    }

    /// <summary>A rail slug: no flight, a line from the barrel as long as the range that strikes the enemies on it.</summary>
    static void Slug(WeaponType type, float length, float damage, int targets)
    {
        GameObject go = Asset(type.ToString(), PlayerProjectileLayer, "PlayerProjectile");
        BoxCollider line = go.AddComponent<BoxCollider>();
        line.isTrigger = true;
        line.center = new Vector3(0f, 0f, 0.5f);
        line.size = new Vector3(0.3f, 0.3f, 1f);
        Body(go, 0.1f, 0f, true);
        Add<RailSlug>(go, s =>
        {
            Flies(s, damage, BaseProjectile.DamageType.Physical, 0f, 0.2f, 0.1f, "enemyHit");
            s.startingScale = new Vector3(1f, 1f, length);
            s.maximumTargets = targets;
            s.fadeTime = 0.2f;
            s.particleHitPoint = s.transform;
            s.line = ModelPart(go);
        });
        Resources.Register("Projectile/" + type, go);
    }

    static void Lightning(LightningTower t, Transform barrel)
    {
        t.projectileToFire = WeaponType.Lightning1;
        t.firingPosition = t.muzzleEffectPosition = barrel;
        t.muzzleEffectTag = "laserMuzzle";
        t.muzzleEffectTime = 0.2f;
        t.powerPerSecond = 5f;
        t.efficiencyBonus = 0.1f;
        t.lightningFlavourClips = new[] { GameData.Clip("lightning") };
        t.minimumFlavourTime = 2f;
        t.maximumFlavourTime = 4f;
        LightningNodeData node = ScriptableObject.CreateInstance<LightningNodeData>();
        node.effectsLevelString = new[] { "laserHit" };
        node.sploogeEffectsLevelString = new[] { "laserHit" };
        node.levelValues = new[] { 10f };
        node.enemyLayer = 1 << EnemyLayer;
        node.maxSeekRange = 6f;
        node.projectileType = WeaponType.Lightning1;
        t.nodeData = node;
    }

    /// <summary>The lightning's beam (LightningBeamProjectile): one level, a line between its two ends.</summary>
    static void LightningBeam(WeaponType type)
    {
        GameObject go = Asset(type.ToString());
        GameObject beam = Kit.Child(go.transform, "Beam");
        beam.AddComponent<LineRenderer>();
        LightningBeam lines = Add<LightningBeam>(beam, b =>
        {
            b.ControlledBeams = new LightningBeam[0];
            b.BeamFrames = new Texture[0];
        });
        Add<LightningBeamProjectile>(go, p => p.beams = new[] { new LightningBeamProjectile.BeamLevels { cutoff = 0f, beam = lines, beamGo = beam } });
        Resources.Register("Projectile/" + type, go);
    }

    /// <summary>A visible part of a projectile (its model, ball, line...): an empty renderer the script shows and hides.</summary>
    static GameObject ModelPart(GameObject go)
    {
        return Model(go).gameObject;
    }
}
