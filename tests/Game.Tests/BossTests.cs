using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 11, bosses: Yama (a BossBase), woken by its story flag, flies at the player (AIPathAgent) and
    /// fires its BossWeapons (BossBasicWeapon: BossProjectiles into the player's shield) each on its own timer and
    /// clip, until the player's weapons bring its health to 0: it stops, lets its weapons go and sets its death flag.
    /// Yama is made as its boss level would hold it, in level one (the level's flags start and end it).</summary>
    public class BossTests : EngineTest
    {
        const string StartFlag = "enemiesArrived", DeathFlag = "enemiesDefeated";

        static ShipController Ship { get { return ShipController.control; } }

        /// <summary>A boss weapon firing BossProjectiles at the player: fireTime between shots, clip shots then a reload.</summary>
        static BossBasicWeapon Weapon(Transform boss, string name, float fireTime, int clip, float reload, int damage)
        {
            return Prefabs.BossGun<BossBasicWeapon>(boss, name, fireTime, clip, reload, damage);
        }

        /// <summary>Level one with the intro told and Yama, made as the boss level makes him, 18 units ahead of the
        /// ship (out of the pulse laser's range), facing it, with a quick two-shot gun and a slow cannon.</summary>
        static Yama StartWithYama(float health = 300f)
        {
            CombatWorld.StartFight();
            Vector3 at = CombatWorld.ShipPosition + new Vector3(0f, 0f, 18f);
            return LevelScene.Boss<Yama>("Yama", null, at, health, y =>
            {
                y.speed = 3f;
                y.rotationSpeed = 2f;
                y.startFlag = StartFlag;
                y.setFlagOnDeath = DeathFlag;
                y.weapons = new BossWeapon[]
                {
                    Weapon(y.transform, "Gun", 0.5f, 2, 2f, 30),
                    Weapon(y.transform, "Cannon", 1.5f, 0, 0f, 80)
                };
            });
        }

        /// <summary>Shots of a weapon in flight.</summary>
        static int Flying(BossWeapon weapon) { return weapon.projectileList.Count(p => p.isActive()); }

        [Fact]
        public void Bosses()
        {
            Yama yama = StartWithYama();
            float shield = Ship.ShipShield();
            Vector3 post = yama.transform.position;

            // asleep until its flag is set
            EngineHost.Run(Frames(2f));
            Assert.False(yama.startAttack);
            Assert.Equal(post, yama.transform.position);
            Assert.True(yama.weapons.All(w => Flying(w) == 0));

            // woken, it flies at the player and fires its weapons; their shots land on the shield
            StoryController.controller.setFlagByTag(StartFlag, true);
            Assert.True(EngineHost.RunUntil(() => yama.weapons.All(w => Flying(w) > 0), Frames(5f)));
            Assert.True(yama.startAttack);
            Assert.True(Vector3.Distance(yama.transform.position, CombatWorld.ShipPosition) < Vector3.Distance(post, CombatWorld.ShipPosition));
            Assert.True(EngineHost.RunUntil(() => Ship.gameShield < shield, Frames(5f)));
            Assert.True(LevelScene.Hud.objectiveSliders[0].isTaken);

            // in the pulse laser's range it is shot down
            Assert.True(EngineHost.RunUntil(() => yama.IsDead(), Frames(30f)));
            EngineHost.Run(Frames(0.5f));
            Assert.True(yama.isDead);
            Assert.DoesNotContain(yama, EnemyController.control.EnemyRawList());
            Assert.True(StoryController.controller.findFlagByTag(DeathFlag).set);
            Assert.False(LevelScene.Hud.objectiveSliders[0].isTaken);

            // its weapons fire no more
            EngineHost.Run(Frames(3.5f));
            Vector3 dead = yama.transform.position;
            EngineHost.Run(Frames(3f));
            Assert.True(yama.weapons.All(w => Flying(w) == 0));
            Assert.Equal(dead, yama.transform.position);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EachBossWeaponFiresOnItsOwnTimerAndClip()
        {
            Yama yama = StartWithYama();
            yama.speed = 0f;
            BossWeapon gun = yama.weapons[0], cannon = yama.weapons[1];
            StoryController.controller.setFlagByTag(StartFlag, true);

            // count each weapon's shots over six seconds
            int gunShots = 0, cannonShots = 0;
            int gunBefore = 0, cannonBefore = 0;
            for (int i = 0; i < Frames(6f); i++)
            {
                EngineHost.Step();
                int g = Flying(gun), c = Flying(cannon);
                if (g > gunBefore) gunShots += g - gunBefore;
                if (c > cannonBefore) cannonShots += c - cannonBefore;
                gunBefore = g;
                cannonBefore = c;
            }

            // the gun: two shots half a second apart, then a two second reload (about 2 shots per 3 s);
            // the cannon: one shot every second and a half
            Assert.InRange(gunShots, 3, 5);
            Assert.InRange(cannonShots, 3, 4);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABossWeaponHoldsFireWhileThePlayerIsOutOfItsRangeOrArcOrTheStoryIsTold()
        {
            Yama yama = StartWithYama();
            yama.speed = 0f;
            System.Func<bool> firing = () => yama.weapons.Any(w => Flying(w) > 0);

            // out of range
            foreach (BossWeapon w in yama.weapons) w.Range = 10f;
            StoryController.controller.setFlagByTag(StartFlag, true);
            Assert.False(EngineHost.RunUntil(firing, Frames(3f)));
            Assert.True(yama.startAttack);

            // in range, but behind it (and it cannot turn)
            foreach (BossWeapon w in yama.weapons) w.Range = 30f;
            yama.rotationSpeed = 0f;
            yama.transform.rotation = Quaternion.LookRotation(yama.transform.position - CombatWorld.ShipPosition);
            Assert.False(EngineHost.RunUntil(firing, Frames(3f)));

            // facing the player again, while a chapter of the story is told
            yama.transform.rotation = Quaternion.LookRotation(CombatWorld.ShipPosition - yama.transform.position);
            StoryController.controller.LoadBook(GameData.LevelOneChapters[1]);
            Assert.True(StoryController.controller.BusyWithStory());
            Assert.False(EngineHost.RunUntil(firing, Frames(3f)));

            // and once it is told
            for (int i = 0; i < 100 && StoryController.controller.BusyWithStory(); i++) { StoryController.controller.ScreenClicked(); EngineHost.Step(); }
            Assert.True(EngineHost.RunUntil(firing, Frames(3f)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABossTakesFullDamageWhateverItsTypeOrTheProjectilesBossDamage()
        {
            Yama yama = StartWithYama(1000f);
            BaseProjectile bolt = ProjectilePool.pool.GetProjectile(WeaponType.Laser1) ?? ProjectilePool.pool.GetProjectile(WeaponType.Laser1);
            float health = yama.health;

            // damage types make no difference to a boss
            yama.DoDamage(bolt, 50f, BaseProjectile.DamageType.Energy);
            yama.DoDamage(bolt, 50f, BaseProjectile.DamageType.Heavy);
            Assert.Equal(health - 100f, yama.health);

            // a projectile that does not do full damage to bosses does its boss damage instead
            bolt.fullDamageBoss = false;
            bolt.bossDamage = 7;
            yama.DoDamage(bolt, 50f, BaseProjectile.DamageType.Energy);
            Assert.Equal(health - 107f, yama.health);

            // the last blow kills it
            yama.DoDamage(null, yama.health, BaseProjectile.DamageType.Normal);
            Assert.True(yama.isDead);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
