// Parts of level one's subsystems that work through their particles: each level of the shotgun is a blast whose
// particles strike the enemies they meet (ShotgunWeaponCollider on its particle system, which collides with the
// enemies' layer and tells it what it hit).
using UnityEngine;

public static partial class LevelScene
{
    static void ArmSubsystems(CombatController combat)
    {
        ShotgunWeapon shotgun = combat.shotgunWeapon;
        foreach (ParticleSystem blast in new[] { shotgun.level1, shotgun.level2, shotgun.level3 })
        {
            Prefabs.Spray(blast, false);
            ParticleSystem.CollisionModule collision = blast.collision;
            collision.enabled = true;
            collision.type = ParticleSystemCollisionType.World;
            collision.collidesWith = 1 << Prefabs.EnemyLayer;
            collision.sendCollisionMessages = true;
            collision.lifetimeLossMultiplier = 1f;
            Script<ShotgunWeaponCollider>(blast.gameObject, c => c.Damage = 20f);
            // made awake with the scene (Kit), it has played since: quiet until fired
            blast.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
