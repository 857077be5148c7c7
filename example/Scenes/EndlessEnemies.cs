// The endless level's enemies. Its threat spawner sends none of its own (its waves are switched off), but the enemy
// pool (EnemyPoolController) sizes itself on the spawner's waves: they hold each endless item's enemy type with its
// room. The pool counts each enemy it hands out, a reused one too, and once a type's count reaches its room it only
// reuses the enemies it has made. A room over 10 has 10 made ahead (counted at once, made one each tenth of a second
// of game time) and the rest made on demand: the most one item sends in a wave (an item's quantity stays under
// EndlessController.performanceRating / its base performance rating / 1.3: 8 for a base rating of 8, 4 for 15), so
// that the first wave, sent while the wave screen holds the game before any is made ahead, comes whole; from then on
// the 10 made ahead cover any wave.
using UnityEngine;

public static partial class EndlessScene
{
    /// <summary>The room the endless level's enemy pool holds per enemy type of the waves' items.</summary>
    public static readonly (EnemyTypes type, int room)[] PoolRoom =
    {
        (EnemyTypes.ScoutShip, 10 + 8), (EnemyTypes.LightAttack, 10 + 8), (EnemyTypes.Assassin, 10 + 8), (EnemyTypes.IonFrigate, 10 + 4),
    };

    static void BuildEnemies()
    {
        ThreatWave[] waves = new ThreatWave[PoolRoom.Length];
        for (int i = 0; i < waves.Length; i++)
            waves[i] = new ThreatWave
            {
                name = PoolRoom[i].type.ToString(), typeOfEnemy = PoolRoom[i].type, waveEnabled = false,
                maximumQuantity = PoolRoom[i].room, maximumSpawnThreatLevel = 1f,
                flagTag = string.Empty, unitTint = new Color[0]
            };
        LevelScene.Spawner.waves = waves;
    }
}
