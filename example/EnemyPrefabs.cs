// The enemies' prefabs (Resources "Enemy/<EnemyTypes>", which EnemyPoolController loads), each kind on the class its
// name points to: the ion frigates on IonFrigate (a beam), the capital ship on CapitalShip (a hull carrying fixed
// turrets), the turret on FixedEnemyTurret, the assassins on HoundShip (they charge the player, ram it and blow up
// beside it: EnemyRamWeapon), the EMP beetle on BeetleShip (it flies at the mothership's EmpBeetleTarget, so only a
// level holding a mothership can send it); the scouts, fighters, corvettes and frigates are the strafing gunships of
// DummyTarget (Prefabs.Enemy). Each carries a health bar (BaseEnemy.healthBar); what an enemy drops is given by the
// wave that sends it (ThreatWave.waveGivesReward: BaseEnemy.resourcesToDrop).
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public static partial class Prefabs
{
    /// <summary>The fixed turrets' shot (the turret kind and the capital ship's turrets).</summary>
    public static GameObject TurretProjectile;

    /// <summary>The prefab of one kind of enemy, on its class.</summary>
    static void EnemyKind(EnemyTypes type)
    {
        if (TurretProjectile == null)
            TurretProjectile = EnemyProjectile("TurretProjectile", 60, 14f);
        switch (type)
        {
            case EnemyTypes.IonFrigate:
            case EnemyTypes.T2IonFrigate:
                IonFrigateEnemy(type);
                break;
            case EnemyTypes.CapitalShip:
                CapitalShipEnemy(type);
                break;
            case EnemyTypes.Turret:
                TurretKind(type);
                break;
            case EnemyTypes.Assassin:
            case EnemyTypes.T2Assassin:
                HoundEnemy(type);
                break;
            case EnemyTypes.EmpBeetleShip:
                BeetleEnemy(type);
                break;
            default:
                Enemy(type);
                break;
        }
    }

    /// <summary>An enemy's body: on the Enemy layer and tag, a rigidbody on the play plane, a sphere, a model and the A*
    /// agent that flies it (none for a kind that does not move: speed 0).</summary>
    static GameObject EnemyBody(EnemyTypes type, float radius, float speed, out SphereCollider col, out MeshRenderer model)
    {
        GameObject go = Asset(type.ToString(), EnemyLayer, "Enemy");
        Body(go, 1f, 2f, speed == 0f);
        col = Sphere(go, radius);
        model = Model(go);
        if (speed > 0f)
        {
            AIPathAgent agent = go.AddComponent<AIPathAgent>();
            agent.speed = speed;
            agent.turningSpeed = 4f;
            agent.slowdownDistance = 2f;
            agent.endReachedDistance = 2f;
        }
        return go;
    }

    /// <summary>What every enemy's script holds (the bosses' too): its health, the player's weapons' targetting, its
    /// spawn and death, the layers its AI looks through, and its health bar.</summary>
    static void EnemyStats(BaseEnemy e, Collider col, MeshRenderer model, float health)
    {
        e.collider = col;
        e.modelMeshes = new[] { model };
        e.startHealth = e.health = health;
        e.baseTurretTargetting = 2;
        e.baseturretDamage = 20f;
        e.despawnDistance = 80f;
        e.originalScale = Vector3.one;
        e.spawnScale = Vector3.zero;
        e.spawnTime = 0.3f;
        e.deathTimer = 1f;
        e.deathEffectTag = "enemyExplosion";
        e.deathEffectEmit = 1;
        e.maxLookAtRotationDelta = 180f;
        e.rotationEpsilon = 2f;
        e.blockingLayer = LayerMask.GetMask("Asteroids", "BlockEnemyFire");
        e.shipLayer = 1 << PlayerLayer;
        GameObject bar = Kit.Child(e.transform, "HealthBar");
        e.healthBar = bar.AddComponent<EnemyHealthBar>();
        e.healthBar.slider = Kit.Child(bar.transform, "Slider").AddComponent<Slider>();
        e.healthBar.slider.value = 1f;
    }

    /// <summary>The ion frigate: flies into range, turns on the player and fires its beam for a while, hurting the ship
    /// while the beam is on it.</summary>
    static void IonFrigateEnemy(EnemyTypes type)
    {
        GameObject go = EnemyBody(type, 1.5f, 3f, out SphereCollider col, out MeshRenderer model);
        Transform beam = Kit.Child(go.transform, "Beam").transform;
        beam.localPosition = new Vector3(0f, 0f, 1.5f);
        Add<IonFrigate>(go, f =>
        {
            EnemyStats(f, col, model, type == EnemyTypes.T2IonFrigate ? 1600f : 900f);
            f.typeOfEnemy = type;
            f.firingRange = 14f;
            f.timeBetweenShots = 4f;
            f.damage = 150f;
            f.damageDistance = 18f;
            f.firingTime = 2f;
            f.damageStartTime = 0.5f;
            f.playerLayer = 1 << PlayerLayer;
            f.hitEffectTag = "playerHit";
            f.hitEffectEmit = 1;
            f.beamChargeEffectTag = "laserMuzzle";
            f.beamFireEffectTag = "laserHit";
            f.beamEffectTransform = beam;
            // a turn per frame while it aims, per second while it fires
            f.maxLookAtRotationDelta = 5f;
            f.maxLookAtRotationFiring = 20f;
            f.volumeRangeMin = f.pitchRangeMin = 0.9f;
            f.volumeRangeMax = f.pitchRangeMax = 1f;
        });
        Resources.Register("Enemy/" + type, go);
    }

    /// <summary>The turret: a fixed turret on its own.</summary>
    static void TurretKind(EnemyTypes type)
    {
        GameObject go = EnemyBody(type, 1.5f, 0f, out SphereCollider col, out MeshRenderer model);
        TurretEnemy(go, type, col, model, 800f);
        Resources.Register("Enemy/" + type, go);
    }

    /// <summary>A fixed turret (FixedEnemyTurret): turns on the player in range and fires at it.</summary>
    static FixedEnemyTurret TurretEnemy(GameObject go, EnemyTypes type, Collider col, MeshRenderer model, float health)
    {
        Transform barrel = Kit.Child(go.transform, "Barrel").transform;
        barrel.localPosition = new Vector3(0f, 0f, 1f);
        return Add<FixedEnemyTurret>(go, t =>
        {
            EnemyStats(t, col, model, health);
            t.typeOfEnemy = type;
            t.projectile = TurretProjectile;
            t.projectileQuantity = 4;
            t.firingRange = 20f;
            t.timeBetweenShots = 1.5f;
            t.firePositions = new[] { barrel };
            t.fireBlockLayer = LayerMask.GetMask("Asteroids", "BlockEnemyFire");
            t.maxLookAtRotationDelta = 90f;
            t.fireSoundClips = new[] { GameData.Clip("turretFire") };
            t.volumeRangeMin = t.pitchRangeMin = 0.9f;
            t.volumeRangeMax = t.pitchRangeMax = 1f;
        });
    }

    /// <summary>The capital ship (CapitalShip): a slow hull whose two fixed turrets (BaseEnemy.turrets) do its fighting;
    /// they spawn with it and blow up with it.</summary>
    static void CapitalShipEnemy(EnemyTypes type)
    {
        GameObject go = EnemyBody(type, 3f, 0f, out SphereCollider col, out MeshRenderer model);
        FixedEnemyTurret[] turrets = new FixedEnemyTurret[2];
        for (int i = 0; i < turrets.Length; i++)
        {
            GameObject mount = Kit.Child(go.transform, "Turret" + (i + 1));
            mount.layer = EnemyLayer;
            mount.tag = "Enemy";
            mount.transform.localPosition = new Vector3(i == 0 ? -2f : 2f, 0.5f, 0f);
            Body(mount, 1f, 2f, true);
            turrets[i] = TurretEnemy(mount, EnemyTypes.Turret, Sphere(mount, 0.8f), Model(mount), 400f);
        }
        Add<CapitalShip>(go, c =>
        {
            EnemyStats(c, col, model, 3000f);
            c.typeOfEnemy = type;
            c.projectile = c.W2Projectile = TurretProjectile;
            c.projectileQuantity = c.W2ProjectileQuantity = 4;
            c.firingRange = 20f;
            c.turrets = turrets;
            c.volumeRangeMin = c.pitchRangeMin = c.W2volumeRangeMin = c.W2pitchRangeMin = 0.9f;
            c.volumeRangeMax = c.pitchRangeMax = c.W2volumeRangeMax = c.W2pitchRangeMax = 1f;
        });
        Resources.Register("Enemy/" + type, go);
    }

    /// <summary>The assassin (HoundShip): flies at the player, charges once close (its fuse lit), rams the ship it touches
    /// (EnemyRamWeapon) and blows up beside it a moment later, hurting and pushing what is near.</summary>
    static void HoundEnemy(EnemyTypes type)
    {
        GameObject go = EnemyBody(type, 1f, 5f, out SphereCollider col, out MeshRenderer model);
        go.GetComponent<AIPathAgent>().endReachedDistance = 0.5f;
        EnemyRamWeapon ram = go.AddComponent<EnemyRamWeapon>();
        ram.damage = 60;
        ram.cooldown = 1f;
        go.AddComponent<EnemyRamWeaponCollider>().rammingWeapon = ram;
        Add<HoundShip>(go, h =>
        {
            EnemyStats(h, col, model, type == EnemyTypes.T2Assassin ? 600f : 300f);
            h.typeOfEnemy = type;
            h.normalWeight = 1f;
            h.normalThrust = 5f;
            h.attackingWeight = 3f;
            h.attackingThrust = 9f;
            h.chargedStartDistance = 8f;
            h.attackingDamageReduction = 0.5f;
            h.attackSetWaitTime = 1.5f;
            h.Damage = 300f;
            h.maxDistance = 5f;
            h.damageCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            h.pushCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            h.playerPushForce = 20f;
            h.enemyPushForce = 5f;
            h.affectedPushLayers = (1 << PlayerLayer) | (1 << EnemyLayer);
            h.forwardCheckDistance = 5f;
            h.strafeForce = 3f;
            h.enemyBlockLayer = 1 << EnemyLayer;
            h.blockCheckRotationWithinStart = 5f;
            h.glowTrailEffectString = "missileTrail";
            h.glowEmitTime = 0.1f;
            h.explodeEffectString = "explosionLarge";
            h.explodeChargeEffectString = "enemyHit";
            h.volumeRangeMin = h.pitchRangeMin = 0.9f;
            h.volumeRangeMax = h.pitchRangeMax = 1f;
        });
        Resources.Register("Enemy/" + type, go);
    }

    /// <summary>The EMP beetle (BeetleShip): flies at the mothership's EmpBeetleTarget, charges and drains the mothership
    /// (MothershipHealthManager); only a level holding the mothership sends it.</summary>
    static void BeetleEnemy(EnemyTypes type)
    {
        GameObject go = EnemyBody(type, 1f, 4f, out SphereCollider col, out MeshRenderer model);
        Add<BeetleShip>(go, b =>
        {
            EnemyStats(b, col, model, 400f);
            b.typeOfEnemy = type;
            b.normalWeight = 1f;
            b.normalThrust = 4f;
            b.attackingWeight = 3f;
            b.attackingThrust = 8f;
            b.chargedStartDistance = 10f;
            b.attackingDamageReduction = 0.5f;
            b.attackSetWaitTime = 2f;
            b.Damage = 500f;
            b.glowTrailEffectString = "missileTrail";
            b.glowEmitTime = 0.1f;
            b.empEffectString = "explosionLarge";
            b.empChargeEffectString = "enemyHit";
            b.volumeRangeMin = b.pitchRangeMin = 0.9f;
            b.volumeRangeMax = b.pitchRangeMax = 1f;
        });
        Resources.Register("Enemy/" + type, go);
    }
}
