// The endless waves' further items and the modes' requirements (EndlessController), beside GameData.FillEndless: the
// assassins come from the first wave with the scouts, the ion frigates once the waves grow dangerous, the bosses (the
// prefabs Endless/BossEnemies/<name>, Prefabs.EndlessBosses) later still. The endless scene's enemy pool holds each
// item's enemy type with room for the most an item can send (EndlessScene.PoolWaves).
using System.Linq;

public static partial class GameData
{
    /// <summary>The endless waves' boss items' titles.</summary>
    public const string YamaItem = "Yama, God of Death", ShivaItem = "Shiva, God of Beasts";

    /// <summary>FillEndless calls it: the items beyond the scouts and fighters, and each mode's sector.</summary>
    static void FillEndlessWaves(EndlessController endless)
    {
        // the harder modes open with the second sector too: the data holds no further one
        endless.normalSectorRequirement = LevelTwoTag;
        endless.insaneSectorRequirement = LevelTwoTag;
        endless.hardcoreSectorRequirement = LevelTwoTag;
        endless.waveItemList = endless.waveItemList.Concat(new[]
        {
            new EndlessWaveItem { title = "Assassins", itemType = EndlessWaveItemType.BaseEnemy, enemyType = EnemyTypes.Assassin, prefabName = string.Empty, baseDangerRating = 8f, basePerformanceRating = 8f, requiredDangerRating = 0f },
            new EndlessWaveItem { title = "Ion frigates", itemType = EndlessWaveItemType.BaseEnemy, enemyType = EnemyTypes.IonFrigate, prefabName = string.Empty, baseDangerRating = 20f, basePerformanceRating = 15f, requiredDangerRating = 100f },
            Boss(YamaItem, Prefabs.YamaEndlessName, 40f, 150f),
            Boss(ShivaItem, Prefabs.ShivaEndlessName, 60f, 250f),
        }).ToArray();
    }

    /// <summary>A wave's boss: one of it, coming from a little way off.</summary>
    static EndlessWaveItem Boss(string title, string prefab, float danger, float required)
    {
        return new EndlessWaveItem
        {
            title = title, itemType = EndlessWaveItemType.BossEnemy, prefabName = prefab, baseDangerRating = danger,
            basePerformanceRating = 30f, requiredDangerRating = required, canIncreaseQuantity = false, quantity = 1,
            itemRadius = 5f, spawnMinDistance = 25f, spawnMaxDistance = 35f
        };
    }
}
