// The drones ("Weapon/<WeaponType>" of a drone weapon, fitted at a drone point) and the subsystems' deployable
// turrets. A drone weapon is its turret on the hardpoint (MiningDroneTurret, CollectorDroneTurret, CombatTurret,
// UtilityDroneTurret), which launches its drone when it starts: a body that flies (DroneMovement on a free body)
// carrying the drone's script on a child, as the drone scripts expect (BaseDrone finds its DroneMovement on its
// parent). The deployable turrets ("Subsystem/DeployableTurret/<level name>", DeployableTurretWeapon) stand where the
// ship dropped them: a DeployableTurret with the weapon on a child, firing without the ship's power (isStaticTurret).
using UnityEngine;

public static partial class Prefabs
{
    static void RegisterDrones()
    {
        DroneWeapon<MiningDroneTurret>(WeaponType.MiningDrone1, t =>
        {
            t.turretDamage = 30f;
            t.drone = Drone<MiningDrone>("MiningDrone", d =>
            {
                d.Range = 6f;
                // MiningDrone caps the cosine at 0.99: no aim is closer than 8.1 degrees
                d.activationAngle = 15f;
                d.roidLayer = 1 << AsteroidsLayer;
                d.audioTime = 0.5f;
                d.startWidth = d.endWidth = 0.1f;
            });
        });

        DroneWeapon<CollectorDroneTurret>(WeaponType.CollectorDrone1, t =>
        {
            t.drone = Drone<CollectorDrone>("CollectorDrone", d =>
            {
                d.MaximumPickups = 3;
                d.tractorEffect = "resourcePickup";
                d.resourceLayer = 1 << ResourceLayer;
                d.PullSpeed = 400f;
                d.TractorRange = 6f;
                d.ActivationAngle = 60f;
                d.captureDistance = 1.5f;
                d.StoppingDistance = 1f;
                d.maximumDistance = 6f;
                d.cutForceDistance = 1f;
                d.DistancePullStrength = AnimationCurve.Linear(0f, 1f, 1f, 1f);
                d.maximumAngle = 180f;
                d.AnglePullStrength = AnimationCurve.Linear(0f, 0f, 1f, 0f);
                d.TractoringPullStrength = 400f;
                d.playerShipDistanceCollect = 3f;
            });
        });

        CombatDroneWeapon<CombatDrone>(WeaponType.LaserDrone1, "LaserDrone", BasicWeaponType.PulseLaser, Shot(WeaponType.Laser1), 0.5f, "laserMuzzle", "droneLaser");
        // the kinds that fire on their own (controlsOwnFiring): the hellfire and rocket drones their launchers'
        // missiles, the plasma drone the plasma caster's bolts, the ion drone its beam, the lightning drone the
        // lightning of the tower it carries (LightningTower, isDroneDLA)
        CombatDroneWeapon<HellfireDrone>(WeaponType.HellfireDrone1, "HellfireDrone", BasicWeaponType.RocketBarrage, Shot(WeaponType.RocketBarrage1), 1f, "missileMuzzle", "missile", d =>
        {
            d.controlsOwnFiring = true;
            d.rocketCurves = d.rocketXCurves = new[] { RocketArc };
        });
        CombatDroneWeapon<RocketDrone>(WeaponType.RocketDrone1, "RocketDrone", BasicWeaponType.Missile, Shot(WeaponType.Missile1), 2f, "missileMuzzle", "missile", d => d.controlsOwnFiring = true);
        CombatDroneWeapon<PlasmaDrone>(WeaponType.PlasmaDrone1, "PlasmaDrone", BasicWeaponType.Plasma, Shot(WeaponType.PlasmaPulse1), 1f, "laserMuzzle", "plasma", d => d.controlsOwnFiring = true);
        CombatDroneWeapon<IonDrone>(WeaponType.IonDrone1, "IonDrone", BasicWeaponType.IonBeam, null, 3f, "laserMuzzle", "laser", d =>
        {
            d.controlsOwnFiring = true;
            d.ionRange = d.endLength = 8f;
            d.fullLengthTime = 0.3f;
            d.FireTime = 1.5f;
            d.damagePerSecond = 30f;
            d.hitRadius = 0.5f;
            d.rotationSpeed = 5f;
            d.maxAnglePerSecond = 90f;
            d.ionHitEffectTag = "laserHit";
        });
        CombatDroneWeapon<LightningDrone>(WeaponType.LightningDrone1, "LightningDrone", BasicWeaponType.Lightning, null, 1f, "laserMuzzle", "lightning", d =>
        {
            d.controlsOwnFiring = true;
            Add<LightningTower>(d.gameObject, t =>
            {
                Lightning(t, d.firingPoints[0]);
                t.isDroneDLA = true;
                t.drone = d;
                t.weaponType = WeaponType.LightningDrone1;
                t.basicWeaponType = BasicWeaponType.Lightning;
                t.range = 8f;
                t.fuelUsage = 2f;
                t.turretDamage = 20f;
            });
        });

        UtilityDrone(WeaponType.RepairDrone1, "RepairDrone", 100f, 0f);
        UtilityDrone(WeaponType.PowerDrone1, "PowerDrone", 0f, 200f);
    }

    /// <summary>A weapon's projectile (Projectile/&lt;type&gt;, registered with the weapons), which a drone fires too.</summary>
    public static GameObject Shot(WeaponType type)
    {
        return (GameObject)Resources.Load("Projectile/" + type, typeof(GameObject));
    }

    /// <summary>A combat drone weapon: its turret (CombatTurret) is given the enemies in its range and hands its drone
    /// the target; the drone (of kind T) flies at it, turns its head (rotationTransform, its firing point) to it and
    /// fires every firingTime seconds, its shots (if it fires any) from a pool of its own; then its own setup.</summary>
    static void CombatDroneWeapon<T>(WeaponType type, string name, BasicWeaponType basic, GameObject shot, float firingTime,
        string muzzleEffect, string sound, System.Action<T> setup = null) where T : CombatDrone
    {
        DroneWeapon<CombatTurret>(type, t =>
        {
            t.basicWeaponType = basic;
            t.range = 12f;
            t.turretDamage = 10f;
            t.useCustomPool = shot != null;
            t.projectilePrefab = shot;
            t.projectileCount = 4;
            t.drone = Drone<T>(name, d =>
            {
                d.enemyLayer = 1 << EnemyLayer;
                d.idleState = CombatDroneIdleState.IdlePosition;
                d.idleEndDistance = 1f;
                d.firingRange = 8f;
                d.attackingEndDistance = 6f;
                d.firingRotationDelta = 360f;
                d.firingEpsilon = 5f;
                d.rotationTransform = Kit.Child(d.transform, "Head").transform;
                d.firingPoints = d.firingEffectPoints = new[] { d.rotationTransform };
                d.firingTimes = new[] { firingTime };
                d.firingEnergyCost = 1f;
                d.muzzleEffectTag = d.firingEffectParticleTag = muzzleEffect;
                d.firingSoundClips = new[] { GameData.Clip(sound) };
                setup?.Invoke(d);
            });
        });
    }

    /// <summary>A support drone: it circles the ship and, while the hull (or the power) is short, fires its orbs at the
    /// ship, each mending that much of the hull (or the power) when it arrives.</summary>
    static void UtilityDrone(WeaponType type, string name, float hull, float power)
    {
        GameObject orb = Asset(name + "Orb");
        Add<UtilityProjectile>(orb, p =>
        {
            p.activationRange = 1f;
            p.hullHealAmount = hull;
            p.powerRechargeAmount = power;
            p.speed = 10f;
            p.LifeTime = 3f;
            p.model = ModelPart(orb);
            p.hitEffectLocation = p.trailEffectLocation = p.transform;
            p.despawnEffectTag = p.trailEffectTag = string.Empty;
        });
        DroneWeapon<UtilityDroneTurret>(type, t =>
        {
            t.drone = Drone<UtilityDrone>(name, d =>
            {
                d.isShipSupportDrone = true;
                d.isHullSupport = hull > 0f;
                d.isPowerSupport = power > 0f;
                d.orbitDistance = 3f;
                d.orbitSpeed = 100f;
                d.timeBetweenProjectiles = 1f;
                d.firePosition = d.effectPosition = d.transform;
                d.fireEffectTag = "resourcePickup";
                d.fireAngle = 180f;
                d.fireRange = 10f;
                d.projectilePrefab = orb;
                d.projectileCount = 4;
                d.fireEnergyCost = 1f;
            });
        });
    }

    /// <summary>A drone weapon "Weapon/&lt;type&gt;": the drone's turret on the hardpoint, set up.</summary>
    static void DroneWeapon<T>(WeaponType type, System.Action<T> setup) where T : BaseWeapon
    {
        GameObject go = Asset(type.ToString());
        Add<T>(go, t =>
        {
            t.weaponType = type;
            setup(t);
        });
        Resources.Register("Weapon/" + type, go);
    }

    /// <summary>A drone: the flying body (DroneMovement on a free body) with the drone's script on a child, its energy
    /// and its leash to the ship set, then its own setup.</summary>
    static GameObject Drone<T>(string name, System.Action<T> setup) where T : BaseDrone
    {
        GameObject body = Asset(name, PlayerLayer);
        Body(body, 1f, 2f);
        Add<DroneMovement>(body, m =>
        {
            m.speed = 4f;
            m.turningSpeed = 5f;
            m.slowdownDistance = 1f;
            m.movementEffectTag = string.Empty;
        });
        Add<T>(Kit.Child(body.transform, "Drone"), d =>
        {
            d.Energy = 100f;
            d.EnergyDrainPerSecond = 1f;
            d.EnergyPercentRechargePerSecond = 0.5f;
            d.dockRange = 2f;
            d.shipMaximumOperationDistance = 30f;
            d.shipReturnDistanceReactivation = 5f;
            d.detectionRange = 15f;
            d.Range = 8f;
            setup(d);
        });
        return body;
    }

    // ---- the subsystems' deployable turrets ----

    static void RegisterDeployables()
    {
        GameObject laser = Deployable<LaserTurret>(BasicWeaponType.DeployablePulseLaser, 15f, 0.5f, 10f, t =>
        {
            t.projectileToFire = WeaponType.DeployablePulseLaser3;
            t.inaccuracy = 0.2f;
            t.firingPositions = t.muzzleEffectPositions = new[] { t.transform };
            t.muzzleEffectTag = "laserMuzzle";
            t.FireAnimationName = "Fire";
            t.laserSoundClips = new[] { GameData.Clip("laser") };
        });
        LaserBolt(WeaponType.DeployablePulseLaser3, 25f);
        GameObject rail = Deployable<MassTurret>(BasicWeaponType.Railgun, 18f, 2f, 40f, t => MassDriver(WeaponType.Railgun1)(t, new[] { t.transform }));
        GameObject rocket = Deployable<MissileTurret>(BasicWeaponType.Missile, 18f, 2f, 30f, t =>
        {
            t.projectileType = WeaponType.Missile1;
            t.fireposition = t.transform;
            t.fireAnimationString = "Fire";
            t.missileEffectTag = "missileMuzzle";
            t.missileEffectEmit = 1;
            t.missileSoundClips = new[] { GameData.Clip("missile") };
        });
        GameObject lightning = Deployable<LightningTower>(BasicWeaponType.Lightning, 14f, 0f, 40f, t =>
        {
            Lightning(t, t.transform);
            t.isDeployableDLA = true;
        });
        for (int level = 1; level <= 3; level++)
        {
            Resources.Register("Subsystem/DeployableTurret/" + (DeployableWeapon)level, laser);
            Resources.Register("Subsystem/DeployableTurret/" + (DeployableRail)level, rail);
            Resources.Register("Subsystem/DeployableTurret/" + (DeployableRocket)level, rocket);
            Resources.Register("Subsystem/DeployableTurret/" + (DeployableDLA)level, lightning);
        }
    }

    static GameObject Deployable<T>(BasicWeaponType basic, float range, float coolDown, float turretDamage, System.Action<T> setup) where T : BaseWeapon
    {
        GameObject go = Asset("Deployable" + basic);
        go.AddComponent<DeployableTurret>();
        Model(go);
        Add<T>(Kit.Child(go.transform, "Turret"), t =>
        {
            t.isStaticTurret = true;
            t.basicWeaponType = basic;
            t.range = range;
            t.coolDown = coolDown;
            t.randomCooldownRange = 0.1f;
            t.projectileCount = 1;
            t.turretDamage = turretDamage;
            setup(t);
        });
        return go;
    }
}
