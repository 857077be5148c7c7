// The endless bosses (Resources "Endless/BossEnemies/<name>", which an endless wave's BossEnemy item loads): Yama
// (YamaEndless) with a quick gun and a slow cannon (BossBasicWeapon), and Shiva (ShivaEndless) with her dumbfire and
// homing rockets (BossShivaDumbfireRocket, BossShivaHomingRocket), whose muzzles, engines, sounds and damage marks are
// her effects rig (ShivaEffects). Each flies at the player, fires its weapons in range, shows its health on a HUD
// objective slider, and drops its scrap when destroyed.
using UnityEngine;
using Pathfinding;

public static partial class Prefabs
{
    public const string YamaEndlessName = "YamaEndless", ShivaEndlessName = "ShivaEndless";

    /// <summary>Registers the endless bosses. Prefabs.Register calls it.</summary>
    static void EndlessBosses()
    {
        GameObject yama = BossBody(YamaEndlessName, out SphereCollider yamaCol, out MeshRenderer yamaModel);
        Add<YamaEndless>(yama, y =>
        {
            BossStats(y, yamaCol, yamaModel, 3000f, 5000);
            y.effectsToUse = new[] { "explosionLarge" };
            y.speed = 6f;
            y.rotationSpeed = 2f;
            y.angryMovementSpeed = 8f;
            y.angryRotationSpeed = 3f;
            y.weapons = new BossWeapon[]
            {
                BossGun<BossBasicWeapon>(yama.transform, "Gun", 0.5f, 2, 2f, 40),
                BossGun<BossBasicWeapon>(yama.transform, "Cannon", 1.5f, 0, 0f, 90),
            };
        });
        Resources.Register("Endless/BossEnemies/" + YamaEndlessName, yama);

        GameObject shiva = BossBody(ShivaEndlessName, out SphereCollider shivaCol, out MeshRenderer shivaModel);
        ShivaEffects effects = Add<ShivaEffects>(Kit.Child(shiva.transform, "Effects"), e =>
        {
            e.audioSources = new[] { Kit.Child(e.transform, "Audio").AddComponent<AudioSource>() };
            e.damageTakenClip = new[] { GameData.Clip("shivaHit") };
            e.meshes = new Renderer[] { shivaModel };
            e.dumbfireRocketsMuzzleEffects = Muzzles(e.transform, "Dumbfire");
            e.homingRocketsMuzzleEffects = Muzzles(e.transform, "Homing");
            e.damageEffects = new GameObject[3];
            for (int i = 0; i < e.damageEffects.Length; i++)
                e.damageEffects[i] = Kit.Child(e.transform, "Damage" + (i + 1), false);
        });
        Add<ShivaEndless>(shiva, s =>
        {
            BossStats(s, shivaCol, shivaModel, 5000f, 8000);
            s.projectileDetector = shivaCol;
            s.speed = 5f;
            s.angrySpeed = 7f;
            s.reverseSpeed = 3f;
            s.boosterSpeed = 12f;
            s.rotationSpeed = 2f;
            s.angryRotationSpeed = 3f;
            s.strafeForce = 5f;
            s.weapons = new BossWeapon[]
            {
                BossGun<BossShivaDumbfireRocket>(shiva.transform, "DumbfireRockets", 1f, 3, 2f, 50),
                BossGun<BossShivaHomingRocket>(shiva.transform, "HomingRockets", 2.5f, 0, 0f, 80),
            };
        });
        Resources.Register("Endless/BossEnemies/" + ShivaEndlessName, shiva);
    }

    /// <summary>A boss's body: on the Enemy layer and tag, a large sphere, a model and the A* agent its script steers
    /// (stopping a little way off the player).</summary>
    static GameObject BossBody(string name, out SphereCollider col, out MeshRenderer model)
    {
        GameObject go = Asset(name, EnemyLayer, "Enemy");
        Body(go, 10f, 2f);
        col = Sphere(go, 2f);
        model = Model(go);
        AIPathAgent agent = go.AddComponent<AIPathAgent>();
        agent.slowdownDistance = 4f;
        agent.endReachedDistance = 8f;
        return go;
    }

    /// <summary>What a boss's script holds beyond an enemy's: the player's weapons aim at it first and hit it harder, it
    /// blows up large and drops the scrap it carries.</summary>
    static void BossStats(BossBase boss, Collider col, MeshRenderer model, float health, int scrap)
    {
        EnemyStats(boss, col, model, health);
        boss.baseTurretTargetting = 4;
        boss.baseturretDamage = 100f;
        boss.resourcesToDrop = scrap;
        boss.deathEffectTag = "explosionLarge";
    }

    /// <summary>A boss weapon firing its own BossProjectiles at the player in range and arc: fireTime between shots, clip
    /// shots then a reload (no clip: 0).</summary>
    public static T BossGun<T>(Transform boss, string name, float fireTime, int clip, float reload, int damage) where T : BossWeapon
    {
        GameObject shot = LevelScene.BossShot<BossProjectile>(name + "Shot", damage, 15f);
        return Add<T>(Kit.Child(boss, name), w =>
        {
            LevelScene.BossWeaponStats(w, shot, fireTime, 30f);
            w.clipAmount = clip;
            w.clipReloadTime = reload;
        });
    }

    /// <summary>A pair of muzzle flashes on Shiva's effects rig.</summary>
    static ParticleSystem[] Muzzles(Transform rig, string name)
    {
        return new[]
        {
            Kit.Child(rig, name + "Left").AddComponent<ParticleSystem>(),
            Kit.Child(rig, name + "Right").AddComponent<ParticleSystem>(),
        };
    }
}
