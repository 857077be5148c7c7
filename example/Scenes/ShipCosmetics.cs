// Where a ship shows the equipped cosmetics (CosmeticLoader's points), for the hangar ship, the customize screen's
// preview ship and the level's ship, and the cosmetics' art in Resources (blank placeholders: a trail, the skins).
using UnityEngine;

public static partial class MothershipScene
{
    /// <summary>A CosmeticLoader's points, shown: the topper and the trail, the antenna head on its mast (the loader shows
    /// the mast when an antenna is equipped), and the hull the skin goes on (a model of its own when none is given).</summary>
    public static void CosmeticPoints(CosmeticLoader loader, MeshRenderer hull = null)
    {
        Transform ship = loader.transform;
        if (hull == null) hull = Kit.Child(ship, "Model").AddComponent<MeshRenderer>();
        loader.topperPoint = Kit.Child(ship, "TopperPoint");
        loader.trailPoint = Kit.Child(ship, "TrailPoint");
        loader.antennaObject = Kit.Child(ship, "AntennaMast", false);
        loader.antennaPoint = Kit.Child(loader.antennaObject.transform, "AntennaHead");
        loader.antennaBasePosition = Kit.Child(ship, "AntennaBase").transform;
        loader.skinMesh = new[] { hull };
        loader.defaultMaterial = hull.material = new Material(Shader.Find("Standard")) { name = "Hull" };
    }
}

public static partial class GameData
{
    public const string TrailCosmeticTag = "trail_ion";

    /// <summary>The trail's prefab (an engine trail the ship's engine drives) and the skins' materials.</summary>
    static void RegisterCosmeticArt()
    {
        Kit.Prefab<BaseEngineTrail>("Cosmetic/RocketTrail/" + TrailCosmeticTag, t =>
            t.mainEngineParticles = new[] { Kit.Child(t.transform, "MainEngine").AddComponent<ParticleSystem>() });
        foreach (string skin in new[] { "skin_default", "skin_crimson", "skin_gold" })
            Resources.Register("Cosmetic/ShipSkin/" + skin, new Material(Shader.Find("Standard")) { name = skin });
    }
}
