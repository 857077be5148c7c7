// The endless level's enemies. Its threat spawner sends none of its own (its waves are switched off), but the enemy
// pool (EnemyPoolController) sizes itself on the spawner's waves: they hold each endless item's enemy type with room
// for the most one item can send (an item's quantity stays under EndlessController.performanceRating / its base
// performance rating / 1.3: under 10 for a base rating of 8). The pool makes an enemy when an item asks for it, up to
// that room; a room over 10 would be made ahead, a few each frame of game time, and the first waves (sent while the
// wave screen holds the game) could find it short.
using UnityEngine;

public static partial class EndlessScene
{
    /// <summary>The room the endless level's enemy pool holds per enemy type of the waves' items.</summary>
    public static readonly (EnemyTypes type, int room)[] PoolRoom =
    {
        (EnemyTypes.ScoutShip, 10), (EnemyTypes.LightAttack, 10), (EnemyTypes.Assassin, 10), (EnemyTypes.IonFrigate, 5),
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
