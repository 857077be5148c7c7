/*
 * Keeps pools of pre-made, deactivated projectile objects, one list per weapon type, so
 * projectiles can be reused instead of created each time. Start registers the first instance as
 * the static pool and allocates an empty list per type. On the first Update the pool asks
 * WeaponControl for a count per weapon type and fills each list by loading a prefab from Resources
 * and instantiating it that many times. GetProjectile returns the first projectile in a type's
 * list that reports itself inactive, and adds two more to that list when none is free.
 * CheckLoadExtraProjectiles adds a batch when a list is no larger than a per-weapon projectile
 * count times the number WeaponControl reports for that type.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Unity component holding the pools. Start allocates the lists and then a single pass of Update
/// fills them. Other code reaches the pool through the static pool field and calls GetProjectile to
/// obtain an idle projectile and CheckLoadExtraProjectiles to top up a type's pool. Nothing in this
/// class removes list entries or destroys pooled objects, so the lists only grow.
/// </summary>
public class ProjectilePool : MonoBehaviour
{
    /// <summary>
    /// Static handle to the pool. Start sets it only while it is still null, so with two pool
    /// components in a scene the first to run Start keeps the handle. The second still fills its
    /// own lists, but they cannot be reached through this field.
    /// </summary>
    public static ProjectilePool pool;
    /// <summary>
    /// One list per WeaponType value. Each holds every projectile instantiated for that type,
    /// whether currently in use or idle; availability is not tracked here but asked of each
    /// projectile through isActive in GetProjectile. Every list is null until Start runs, so Start
    /// must come before any call to the methods below.
    /// </summary>
    private List<BaseProjectile> Laser1;
    private List<BaseProjectile> Laser2;
    private List<BaseProjectile> Laser3;
    private List<BaseProjectile> Laser4;
    private List<BaseProjectile> Laser5;

    private List<BaseProjectile> Missile1;
    private List<BaseProjectile> Missile2;
    private List<BaseProjectile> Missile3;

    private List<BaseProjectile> MassAccel1;
    private List<BaseProjectile> MassAccel2;
    private List<BaseProjectile> MassAccel3;

    private List<BaseProjectile> PlasmaPulse1;
    private List<BaseProjectile> PlasmaPulse2;
    private List<BaseProjectile> PlasmaPulse3;

    private List<BaseProjectile> Railgun1;
    private List<BaseProjectile> Railgun2;
    private List<BaseProjectile> Railgun3;

    private List<BaseProjectile> IonCannon1;
    private List<BaseProjectile> IonCannon2;
    private List<BaseProjectile> IonCannon3;

    private List<BaseProjectile> Torpedo1;
    private List<BaseProjectile> Torpedo2;
    private List<BaseProjectile> Torpedo3;

    private List<BaseProjectile> Lightning1;
    private List<BaseProjectile> Lightning2;
    private List<BaseProjectile> Lightning3;

    /// <summary>
    /// These follow the same one-list-per-type scheme as the numbered groups. The names match the
    /// WeaponType values exactly, except MothershipLaser, which serves WeaponType.MotherShipLaser.
    /// </summary>
    private List<BaseProjectile> eHarmoniser;
    private List<BaseProjectile> uTorrentiser;
    private List<BaseProjectile> Kornhub;
    private List<BaseProjectile> CoreChan;
    private List<BaseProjectile> MothershipLaser;

    private List<BaseProjectile> DeployablePulseLaser3;

    private List<BaseProjectile> FusionSabot1;
    private List<BaseProjectile> FusionSabot2;
    private List<BaseProjectile> FusionSabot3;
    private List<BaseProjectile> QuantumTorpedo1;
    private List<BaseProjectile> QuantumTorpedo2;
    private List<BaseProjectile> QuantumTorpedo3;

    private List<BaseProjectile> RocketBarrage1;
    private List<BaseProjectile> RocketBarrage2;
    private List<BaseProjectile> RocketBarrage3;

    private List<BaseProjectile> EMP1;
    private List<BaseProjectile> EMP2;
    private List<BaseProjectile> EMP3;

    private List<BaseProjectile> Autocannon1;
    private List<BaseProjectile> Autocannon2;
    private List<BaseProjectile> Autocannon3;

    private List<BaseProjectile> Railswarm1;
    private List<BaseProjectile> Railswarm2;
    private List<BaseProjectile> Railswarm3;

    private List<BaseProjectile> AntimatterTorpedo1;
    private List<BaseProjectile> AntimatterTorpedo2;
    private List<BaseProjectile> AntimatterTorpedo3;

    private List<BaseProjectile> QuantumBombardment1;
    private List<BaseProjectile> QuantumBombardment2;
    private List<BaseProjectile> QuantumBombardment3;

    private List<BaseProjectile> Minelayer1;
    private List<BaseProjectile> Minelayer2;
    private List<BaseProjectile> Minelayer3;

    private List<BaseProjectile> OrbLauncher1;
    private List<BaseProjectile> OrbLauncher2;
    private List<BaseProjectile> OrbLauncher3;

    private List<BaseProjectile> Bleeder1;
    private List<BaseProjectile> Bleeder2;
    private List<BaseProjectile> Bleeder3;

    private List<BaseProjectile> TemporalArtillery1;
    private List<BaseProjectile> TemporalArtillery2;
    private List<BaseProjectile> TemporalArtillery3;

    /// <summary>
    /// False until the first Update has filled the pools from WeaponControl, then set true so later
    /// frames skip the fill. Nothing here sets it back, so the initial fill runs once per component
    /// lifetime.
    /// </summary>
    private bool RunOnUpdate;
    /// <summary>
    /// Registers the static handle and allocates every pool list, all empty. Filling waits for
    /// Update, so the counts from WeaponControl are read only after the Start calls of objects that
    /// begin with the scene have run.
    /// </summary>
    void Start() {
        // Only the first pool to start claims the handle; a later one never replaces it.
        if (pool == null) {
            pool = this;
        }

        // Order does not matter, but each field declared above needs its line here. A field left
        // out stays null: LoadProjectiles then quietly loads nothing for that type, while the
        // other two methods use the list directly.
        Laser1 = new List<BaseProjectile> ();
        Laser2 = new List<BaseProjectile> ();
        Laser3 = new List<BaseProjectile> ();
        Laser4 = new List<BaseProjectile> ();
        Laser5 = new List<BaseProjectile> ();
        Missile1 = new List<BaseProjectile> ();
        Missile2 = new List<BaseProjectile> ();
        Missile3 = new List<BaseProjectile> ();
        MassAccel1 = new List<BaseProjectile> ();
        MassAccel2 = new List<BaseProjectile> ();
        MassAccel3 = new List<BaseProjectile> ();
        PlasmaPulse1 = new List<BaseProjectile> ();
        PlasmaPulse2 = new List<BaseProjectile> ();
        PlasmaPulse3 = new List<BaseProjectile> ();
        Railgun1 = new List<BaseProjectile> ();
        Railgun2 = new List<BaseProjectile> ();
        Railgun3 = new List<BaseProjectile> ();
        IonCannon1 = new List<BaseProjectile> ();
        IonCannon2 = new List<BaseProjectile> ();
        IonCannon3 = new List<BaseProjectile> ();
        Torpedo1 = new List<BaseProjectile> ();
        Torpedo2 = new List<BaseProjectile> ();
        Torpedo3 = new List<BaseProjectile> ();
        Lightning1 = new List<BaseProjectile> ();
        Lightning2 = new List<BaseProjectile> ();
        Lightning3 = new List<BaseProjectile> ();
        eHarmoniser = new List<BaseProjectile> ();
        uTorrentiser = new List<BaseProjectile> ();
        Kornhub = new List<BaseProjectile>();
        CoreChan = new List<BaseProjectile> ();
        MothershipLaser = new List<BaseProjectile> ();
        DeployablePulseLaser3 = new List<BaseProjectile>();
        FusionSabot1 = new List<BaseProjectile>();
        FusionSabot2 = new List<BaseProjectile>();
        FusionSabot3 = new List<BaseProjectile>();
        QuantumTorpedo1 = new List<BaseProjectile>();
        QuantumTorpedo2 = new List<BaseProjectile>();
        QuantumTorpedo3 = new List<BaseProjectile>();
        RocketBarrage1 = new List<BaseProjectile>();
        RocketBarrage2 = new List<BaseProjectile>();
        RocketBarrage3 = new List<BaseProjectile>();
        EMP1 = new List<BaseProjectile>();
        EMP2 = new List<BaseProjectile>();
        EMP3 = new List<BaseProjectile>();
        Autocannon1 = new List<BaseProjectile>();
        Autocannon2 = new List<BaseProjectile>();
        Autocannon3 = new List<BaseProjectile>();
        Railswarm1 = new List<BaseProjectile>();
        Railswarm2 = new List<BaseProjectile>();
        Railswarm3 = new List<BaseProjectile>();
        AntimatterTorpedo1 = new List<BaseProjectile>();
        AntimatterTorpedo2 = new List<BaseProjectile>();
        AntimatterTorpedo3 = new List<BaseProjectile>();
        QuantumBombardment1 = new List<BaseProjectile>();
        QuantumBombardment2 = new List<BaseProjectile>();
        QuantumBombardment3 = new List<BaseProjectile>();
        Minelayer1 = new List<BaseProjectile>();
        Minelayer2 = new List<BaseProjectile>();
        Minelayer3 = new List<BaseProjectile>();
        OrbLauncher1 = new List<BaseProjectile>();
        OrbLauncher2 = new List<BaseProjectile>();
        OrbLauncher3 = new List<BaseProjectile>();
        Bleeder1 = new List<BaseProjectile>();
        Bleeder2 = new List<BaseProjectile>();
        Bleeder3 = new List<BaseProjectile>();
        TemporalArtillery1 = new List<BaseProjectile>();
        TemporalArtillery2 = new List<BaseProjectile>();
        TemporalArtillery3 = new List<BaseProjectile>();
    }
    /// <summary>
    /// Runs the one-time fill on the first frame. WeaponCounts returns an array whose index is
    /// treated as a WeaponType value and whose element is how many projectiles to create for that
    /// type.
    /// </summary>
    void Update() {
        if (!RunOnUpdate) {
            // Example: if WeaponCounts returns {3, 0, 2}, the loop loads three projectiles for the
            // type with value 0 and two for value 2. Value 1 gets none, because LoadProjectiles
            // loops zero times. Types beyond the array's length get no initial projectiles and are
            // only filled later by GetProjectile or CheckLoadExtraProjectiles.
            int[] wepType = WeaponControl.weaponcontrol.WeaponCounts ();
            for (int i = 0; i < wepType.Length; i++) {
                LoadProjectiles (wepType [i], i);
            }
            // Set only after the loop completes. If a LoadProjectiles call throws, the flag stays
            // false and the next frame repeats the whole loop, adding to lists that were already
            // partly filled.
            RunOnUpdate = true;
        }
    }
    /// <summary>
    /// Creates count deactivated copies of the prefab for weaponType and appends their
    /// BaseProjectile components to that type's list. weaponType is the int value of a WeaponType.
    /// A value that matches no case leaves the list null, and the method returns without loading
    /// anything. A count of zero or less also loads nothing and never touches Resources. It is the
    /// only method here that creates pooled objects; Update, CheckLoadExtraProjectiles and
    /// GetProjectile all grow their lists through it.
    /// </summary>
    public void LoadProjectiles(int count, int weaponType){
        List<BaseProjectile> ProjectileList = null;
        // Maps the weapon type to its list field. The same table is repeated in
        // CheckLoadExtraProjectiles and GetProjectile, so a mapping change has to be made in all
        // three switches for loading, size checks and lookup to use the same list.
        switch ((WeaponType)weaponType) {
            case WeaponType.Laser1:
                ProjectileList = Laser1;
                break;
            case WeaponType.Laser2:
                ProjectileList = Laser2;
                break;
            case WeaponType.Laser3:
                ProjectileList = Laser3;
                break;
            case WeaponType.Laser4:
                ProjectileList = Laser4;
                break;
            case WeaponType.Laser5:
                ProjectileList = Laser5;
                break;
            case WeaponType.Missile1:
                ProjectileList = Missile1;
                break;
            case WeaponType.Missile2:
                ProjectileList = Missile2;
                break;
            case WeaponType.Missile3:
                ProjectileList = Missile3;
                break;
            case WeaponType.MassAccel1:
                ProjectileList = MassAccel1;
                break;
            case WeaponType.MassAccel2:
                ProjectileList = MassAccel2;
                break;
            case WeaponType.MassAccel3:
                ProjectileList = MassAccel3;
                break;
            case WeaponType.PlasmaPulse1:
                ProjectileList = PlasmaPulse1;
                break;
            case WeaponType.PlasmaPulse2:
                ProjectileList = PlasmaPulse2;
                break;
            case WeaponType.PlasmaPulse3:
                ProjectileList = PlasmaPulse3;
                break;
            case WeaponType.Railgun1:
                ProjectileList = Railgun1;
                break;
            case WeaponType.Railgun2:
                ProjectileList = Railgun2;
                break;
            case WeaponType.Railgun3:
                ProjectileList = Railgun3;
                break;
            case WeaponType.IonCannon1:
                ProjectileList = IonCannon1;
                break;
            case WeaponType.IonCannon2:
                ProjectileList = IonCannon2;
                break;
            case WeaponType.IonCannon3:
                ProjectileList = IonCannon3;
                break;
            case WeaponType.Torpedo1:
                ProjectileList = Torpedo1;
                break;
            case WeaponType.Torpedo2:
                ProjectileList = Torpedo2;
                break;
            case WeaponType.Torpedo3:
                ProjectileList = Torpedo3;
                break;
            case WeaponType.Lightning1:
                ProjectileList = Lightning1;
                break;
            case WeaponType.Lightning2:
                ProjectileList = Lightning1;
                break;
            case WeaponType.Lightning3:
                ProjectileList = Lightning1;
                break;
            case WeaponType.eHarmoniser:
                ProjectileList = eHarmoniser;
                break;
            case WeaponType.uTorrentiser:
                ProjectileList = uTorrentiser;
                break;
            case WeaponType.Kornhub:
                ProjectileList = Kornhub;
                break;
            case WeaponType.CoreChan:
                ProjectileList = CoreChan;
                break;
            case WeaponType.MotherShipLaser:
                ProjectileList = MothershipLaser;
                break;
            case WeaponType.DeployablePulseLaser3:
                ProjectileList = DeployablePulseLaser3;
                break;
            case WeaponType.FusionSabot1:
                ProjectileList = FusionSabot1;
                break;
            case WeaponType.FusionSabot2:
                ProjectileList = FusionSabot2;
                break;
            case WeaponType.FusionSabot3:
                ProjectileList = FusionSabot3;
                break;
            case WeaponType.QuantumTorpedo1:
                ProjectileList = QuantumTorpedo1;
                break;
            case WeaponType.QuantumTorpedo2:
                ProjectileList = QuantumTorpedo2;
                break;
            case WeaponType.QuantumTorpedo3:
                ProjectileList = QuantumTorpedo3;
                break;
            case WeaponType.RocketBarrage1:
                ProjectileList = RocketBarrage1;
                break;
            case WeaponType.RocketBarrage2:
                ProjectileList = RocketBarrage2;
                break;
            case WeaponType.RocketBarrage3:
                ProjectileList = RocketBarrage3;
                break;
            case WeaponType.EMP1:
                ProjectileList = EMP1;
                break;
            case WeaponType.EMP2:
                ProjectileList = EMP2;
                break;
            case WeaponType.EMP3:
                ProjectileList = EMP3;
                break;
            case WeaponType.Autocannon1:
                ProjectileList = Autocannon1;
                break;
            case WeaponType.Autocannon2:
                ProjectileList = Autocannon2;
                break;
            case WeaponType.Autocannon3:
                ProjectileList = Autocannon3;
                break;
            case WeaponType.Railswarm1:
                ProjectileList = Railswarm1;
                break;
            case WeaponType.Railswarm2:
                ProjectileList = Railswarm2;
                break;
            case WeaponType.Railswarm3:
                ProjectileList = Railswarm3;
                break;
            case WeaponType.AntimatterTorpedo1:
                ProjectileList = AntimatterTorpedo1;
                break;
            case WeaponType.AntimatterTorpedo2:
                ProjectileList = AntimatterTorpedo2;
                break;
            case WeaponType.AntimatterTorpedo3:
                ProjectileList = AntimatterTorpedo3;
                break;
            case WeaponType.QuantumBombardment1:
                ProjectileList = QuantumBombardment1;
                break;
            case WeaponType.QuantumBombardment2:
                ProjectileList = QuantumBombardment2;
                break;
            case WeaponType.QuantumBombardment3:
                ProjectileList = QuantumBombardment3;
                break;
            case WeaponType.Minelayer1:
                ProjectileList = Minelayer1;
                break;
            case WeaponType.Minelayer2:
                ProjectileList = Minelayer2;
                break;
            case WeaponType.Minelayer3:
                ProjectileList = Minelayer3;
                break;
            case WeaponType.OrbLauncher1:
                ProjectileList = OrbLauncher1;
                break;
            case WeaponType.OrbLauncher2:
                ProjectileList = OrbLauncher2;
                break;
            case WeaponType.OrbLauncher3:
                ProjectileList = OrbLauncher3;
                break;
            case WeaponType.Bleeder1:
                ProjectileList = Bleeder1;
                break;
            case WeaponType.Bleeder2:
                ProjectileList = Bleeder2;
                break;
            case WeaponType.Bleeder3:
                ProjectileList = Bleeder3;
                break;
            case WeaponType.TemporalArtillery1:
                ProjectileList = TemporalArtillery1;
                break;
            case WeaponType.TemporalArtillery2:
                ProjectileList = TemporalArtillery2;
                break;
            case WeaponType.TemporalArtillery3:
                ProjectileList = TemporalArtillery3;
                break;

            }
        // The prefab reference starts null and is set on the first pass of the loop, so
        // Resources.Load runs at most once per call however large count is.
        GameObject projectileResource = null;
        GameObject loadProjectile = null;
        if (ProjectileList != null) {
            for (int i = 0; i < count; i++) {
                // The path is the Projectile folder plus this value's WeaponType name; for
                // WeaponType.Railgun2 it is Projectile/Railgun2. The prefab under a Resources
                // folder must match the enum name exactly, including case. For the MotherShipLaser
                // value the name looked up is MotherShipLaser, not the field name MothershipLaser.
                if(projectileResource == null){projectileResource = (GameObject)Resources.Load("Projectile/"+ System.Enum.GetName (typeof(WeaponType), weaponType), typeof(GameObject));}
                // Each copy is a separate scene object. Instantiate without a parent places it at
                // the scene root with the prefab's own position and rotation.
                loadProjectile = (GameObject)Instantiate (projectileResource);
                // Deactivated at once so the idle copy is neither rendered nor updated while it
                // waits in the pool.
                loadProjectile.SetActive (false);
                // The list stores the BaseProjectile component rather than the GameObject; the
                // object stays reachable through the component's gameObject property.
                ProjectileList.Add(loadProjectile.GetComponent<BaseProjectile>());
            }
        }
    }
    /// <summary>
    /// Adds projectileCount more projectiles of weaponType when the list is no larger than
    /// projectileCount times the number WeaponControl reports for that type. The comparison counts
    /// every pooled entry, active or idle, so it measures total pool size against the expected
    /// need, not how many are free. weaponType has to be one of the values in the switch, because
    /// the Count read below uses the selected list directly.
    /// </summary>
    public void CheckLoadExtraProjectiles(int projectileCount, int weaponType){
        // Read before the switch; this is the multiplier in the threshold below.
        int weaponCount = WeaponControl.weaponcontrol.WeaponCount (weaponType);
        List<BaseProjectile> ReferenceToProjectileList = null;
        // Same type-to-list mapping as LoadProjectiles. The list selected here must be the one
        // LoadProjectiles fills, or the size check would never see the added entries.
        switch ((WeaponType)weaponType) {
            case WeaponType.Laser1:
            ReferenceToProjectileList = Laser1;
                break;
            case WeaponType.Laser2:
            ReferenceToProjectileList = Laser2;
                break;
            case WeaponType.Laser3:
            ReferenceToProjectileList = Laser3;
                break;
            case WeaponType.Laser4:
            ReferenceToProjectileList = Laser4;
                break;
            case WeaponType.Laser5:
            ReferenceToProjectileList = Laser5;
                break;
            case WeaponType.Missile1:
            ReferenceToProjectileList = Missile1;
                break;
            case WeaponType.Missile2:
            ReferenceToProjectileList = Missile2;
                break;
            case WeaponType.Missile3:
            ReferenceToProjectileList = Missile3;
                break;
            case WeaponType.MassAccel1:
            ReferenceToProjectileList = MassAccel1;
                break;
            case WeaponType.MassAccel2:
            ReferenceToProjectileList = MassAccel2;
                break;
            case WeaponType.MassAccel3:
            ReferenceToProjectileList = MassAccel3;
                break;
            case WeaponType.PlasmaPulse1:
            ReferenceToProjectileList = PlasmaPulse1;
                break;
            case WeaponType.PlasmaPulse2:
            ReferenceToProjectileList = PlasmaPulse2;
                break;
            case WeaponType.PlasmaPulse3:
            ReferenceToProjectileList = PlasmaPulse3;
                break;
            case WeaponType.Railgun1:
            ReferenceToProjectileList = Railgun1;
                break;
            case WeaponType.Railgun2:
            ReferenceToProjectileList = Railgun2;
                break;
            case WeaponType.Railgun3:
            ReferenceToProjectileList = Railgun3;
                break;
            case WeaponType.IonCannon1:
            ReferenceToProjectileList = IonCannon1;
                break;
            case WeaponType.IonCannon2:
            ReferenceToProjectileList = IonCannon2;
                break;
            case WeaponType.IonCannon3:
            ReferenceToProjectileList = IonCannon3;
                break;
            case WeaponType.Torpedo1:
            ReferenceToProjectileList = Torpedo1;
                break;
            case WeaponType.Torpedo2:
            ReferenceToProjectileList = Torpedo2;
                break;
            case WeaponType.Torpedo3:
            ReferenceToProjectileList = Torpedo3;
                break;
            case WeaponType.Lightning1:
            ReferenceToProjectileList = Lightning1;
                break;
            case WeaponType.Lightning2:
            ReferenceToProjectileList = Lightning1;
                break;
            case WeaponType.Lightning3:
            ReferenceToProjectileList = Lightning1;
                break;
            case WeaponType.eHarmoniser:
            ReferenceToProjectileList = eHarmoniser;
                break;
            case WeaponType.uTorrentiser:
            ReferenceToProjectileList = uTorrentiser;
            break;
            case WeaponType.Kornhub:
                ReferenceToProjectileList = Kornhub;
                break;
            case WeaponType.CoreChan:
                ReferenceToProjectileList = CoreChan;
                break;
            case WeaponType.MotherShipLaser:
                ReferenceToProjectileList = MothershipLaser;
                break;
            case WeaponType.DeployablePulseLaser3:
                ReferenceToProjectileList = DeployablePulseLaser3;
                break;
            case WeaponType.FusionSabot1:
                ReferenceToProjectileList = FusionSabot1;
                break;
            case WeaponType.FusionSabot2:
                ReferenceToProjectileList = FusionSabot2;
                break;
            case WeaponType.FusionSabot3:
                ReferenceToProjectileList = FusionSabot3;
                break;
            case WeaponType.QuantumTorpedo1:
                ReferenceToProjectileList = QuantumTorpedo1;
                break;
            case WeaponType.QuantumTorpedo2:
                ReferenceToProjectileList = QuantumTorpedo2;
                break;
            case WeaponType.QuantumTorpedo3:
                ReferenceToProjectileList = QuantumTorpedo3;
                break;
            case WeaponType.RocketBarrage1:
                ReferenceToProjectileList = RocketBarrage1;
                break;
            case WeaponType.RocketBarrage2:
                ReferenceToProjectileList = RocketBarrage2;
                break;
            case WeaponType.RocketBarrage3:
                ReferenceToProjectileList = RocketBarrage3;
                break;
            case WeaponType.EMP1:
                ReferenceToProjectileList = EMP1;
                break;
            case WeaponType.EMP2:
                ReferenceToProjectileList = EMP2;
                break;
            case WeaponType.EMP3:
                ReferenceToProjectileList = EMP3;
                break;
            case WeaponType.Autocannon1:
                ReferenceToProjectileList = Autocannon1;
                break;
            case WeaponType.Autocannon2:
                ReferenceToProjectileList = Autocannon2;
                break;
            case WeaponType.Autocannon3:
                ReferenceToProjectileList = Autocannon3;
                break;
            case WeaponType.Railswarm1:
                ReferenceToProjectileList = Railswarm1;
                break;
            case WeaponType.Railswarm2:
                ReferenceToProjectileList = Railswarm2;
                break;
            case WeaponType.Railswarm3:
                ReferenceToProjectileList = Railswarm3;
                break;
            case WeaponType.AntimatterTorpedo1:
                ReferenceToProjectileList = AntimatterTorpedo1;
                break;
            case WeaponType.AntimatterTorpedo2:
                ReferenceToProjectileList = AntimatterTorpedo2;
                break;
            case WeaponType.AntimatterTorpedo3:
                ReferenceToProjectileList = AntimatterTorpedo3;
                break;
            case WeaponType.QuantumBombardment1:
                ReferenceToProjectileList = QuantumBombardment1;
                break;
            case WeaponType.QuantumBombardment2:
                ReferenceToProjectileList = QuantumBombardment2;
                break;
            case WeaponType.QuantumBombardment3:
                ReferenceToProjectileList = QuantumBombardment3;
                break;
            case WeaponType.Minelayer1:
                ReferenceToProjectileList = Minelayer1;
                break;
            case WeaponType.Minelayer2:
                ReferenceToProjectileList = Minelayer2;
                break;
            case WeaponType.Minelayer3:
                ReferenceToProjectileList = Minelayer3;
                break;
            case WeaponType.OrbLauncher1:
                ReferenceToProjectileList = OrbLauncher1;
                break;
            case WeaponType.OrbLauncher2:
                ReferenceToProjectileList = OrbLauncher2;
                break;
            case WeaponType.OrbLauncher3:
                ReferenceToProjectileList = OrbLauncher3;
                break;
            case WeaponType.Bleeder1:
                ReferenceToProjectileList = Bleeder1;
                break;
            case WeaponType.Bleeder2:
                ReferenceToProjectileList = Bleeder2;
                break;
            case WeaponType.Bleeder3:
                ReferenceToProjectileList = Bleeder3;
                break;
            case WeaponType.TemporalArtillery1:
                ReferenceToProjectileList = TemporalArtillery1;
                break;
            case WeaponType.TemporalArtillery2:
                ReferenceToProjectileList = TemporalArtillery2;
                break;
            case WeaponType.TemporalArtillery3:
                ReferenceToProjectileList = TemporalArtillery3;
                break;
        }
        // Worked example: with weaponCount 2 and projectileCount 3 the threshold is 6. A list of 6
        // entries meets it (6 >= 6) and grows to 9, and the next call with the same numbers
        // compares 6 against 9 and loads nothing. A weaponCount of 0 gives a threshold of 0, which
        // only an empty list meets.
        if (weaponCount * projectileCount >= ReferenceToProjectileList.Count) {
            // Loads one batch of projectileCount per call, so a list far below the threshold needs
            // several calls to catch up. With threshold 6 and projectileCount 3, an empty list
            // grows to 3, then 6, then 9 over three calls.
            LoadProjectiles (projectileCount, weaponType);
        }
    }
    /// <summary>
    /// Returns the first projectile in wp's list whose isActive reports false. Entries are appended
    /// at the end, so the oldest idle one is found first. The returned object is not marked as
    /// taken here; until it reports active, the next call returns the same entry again. When no
    /// entry is idle the method returns null, so callers must cope with getting no projectile for
    /// that request.
    /// </summary>
    public BaseProjectile GetProjectile(WeaponType wp){
        List<BaseProjectile> weaponList = null;
        // Same mapping as the two switches above. The list found here is both the one scanned
        // below and the one LoadProjectiles grows when nothing is idle.
        switch (wp) {
            case WeaponType.Laser1:
                weaponList = Laser1;
                break;
            case WeaponType.Laser2:
                weaponList = Laser2;
                break;
            case WeaponType.Laser3:
                weaponList = Laser3;
                break;
            case WeaponType.Laser4:
                weaponList = Laser4;
                break;
            case WeaponType.Laser5:
                weaponList = Laser5;
                break;
            case WeaponType.Missile1:
                weaponList = Missile1;
                break;
            case WeaponType.Missile2:
                weaponList = Missile2;
                break;
            case WeaponType.Missile3:
                weaponList = Missile3;
                break;
            case WeaponType.MassAccel1:
                weaponList = MassAccel1;
                break;
            case WeaponType.MassAccel2:
                weaponList = MassAccel2;
                break;
            case WeaponType.MassAccel3:
                weaponList = MassAccel3;
                break;
            case WeaponType.PlasmaPulse1:
                weaponList = PlasmaPulse1;
                break;
            case WeaponType.PlasmaPulse2:
                weaponList = PlasmaPulse2;
                break;
            case WeaponType.PlasmaPulse3:
                weaponList = PlasmaPulse3;
                break;
            case WeaponType.Railgun1:
                weaponList = Railgun1;
                break;
            case WeaponType.Railgun2:
                weaponList = Railgun2;
                break;
            case WeaponType.Railgun3:
                weaponList = Railgun3;
                break;
            case WeaponType.IonCannon1:
                weaponList = IonCannon1;
                break;
            case WeaponType.IonCannon2:
                weaponList = IonCannon2;
                break;
            case WeaponType.IonCannon3:
                weaponList = IonCannon3;
                break;
            case WeaponType.Torpedo1:
                weaponList = Torpedo1;
                break;
            case WeaponType.Torpedo2:
                weaponList = Torpedo2;
                break;
            case WeaponType.Torpedo3:
                weaponList = Torpedo3;
                break;
            case WeaponType.Lightning1:
                weaponList = Lightning1;
                break;
            case WeaponType.Lightning2:
                weaponList = Lightning1;
                break;
            case WeaponType.Lightning3:
                weaponList = Lightning1;
                break;
            case WeaponType.eHarmoniser:
                weaponList = eHarmoniser;
                break;
            case WeaponType.uTorrentiser:
                weaponList = uTorrentiser;
                break;
            case WeaponType.Kornhub:
                weaponList = Kornhub;
                break;
            case WeaponType.CoreChan:
                weaponList = CoreChan;
                break;
            case WeaponType.MotherShipLaser:
                weaponList = MothershipLaser;
                break;
            case WeaponType.DeployablePulseLaser3:
                weaponList = DeployablePulseLaser3;
                break;
            case WeaponType.FusionSabot1:
                weaponList = FusionSabot1;
                break;
            case WeaponType.FusionSabot2:
                weaponList = FusionSabot2;
                break;
            case WeaponType.FusionSabot3:
                weaponList = FusionSabot3;
                break;
            case WeaponType.QuantumTorpedo1:
                weaponList = QuantumTorpedo1;
                break;
            case WeaponType.QuantumTorpedo2:
                weaponList = QuantumTorpedo2;
                break;
            case WeaponType.QuantumTorpedo3:
                weaponList = QuantumTorpedo3;
                break;
            case WeaponType.RocketBarrage1:
                weaponList = RocketBarrage1;
                break;
            case WeaponType.RocketBarrage2:
                weaponList = RocketBarrage2;
                break;
            case WeaponType.RocketBarrage3:
                weaponList = RocketBarrage3;
                break;
            case WeaponType.EMP1:
                weaponList = EMP1;
                break;
            case WeaponType.EMP2:
                weaponList = EMP2;
                break;
            case WeaponType.EMP3:
                weaponList = EMP3;
                break;
            case WeaponType.Autocannon1:
                weaponList = Autocannon1;
                break;
            case WeaponType.Autocannon2:
                weaponList = Autocannon2;
                break;
            case WeaponType.Autocannon3:
                weaponList = Autocannon3;
                break;
            case WeaponType.Railswarm1:
                weaponList = Railswarm1;
                break;
            case WeaponType.Railswarm2:
                weaponList = Railswarm2;
                break;
            case WeaponType.Railswarm3:
                weaponList = Railswarm3;
                break;
            case WeaponType.AntimatterTorpedo1:
                weaponList = AntimatterTorpedo1;
                break;
            case WeaponType.AntimatterTorpedo2:
                weaponList = AntimatterTorpedo2;
                break;
            case WeaponType.AntimatterTorpedo3:
                weaponList = AntimatterTorpedo3;
                break;
            case WeaponType.QuantumBombardment1:
                weaponList = QuantumBombardment1;
                break;
            case WeaponType.QuantumBombardment2:
                weaponList = QuantumBombardment2;
                break;
            case WeaponType.QuantumBombardment3:
                weaponList = QuantumBombardment3;
                break;
            case WeaponType.Minelayer1:
                weaponList = Minelayer1;
                break;
            case WeaponType.Minelayer2:
                weaponList = Minelayer2;
                break;
            case WeaponType.Minelayer3:
                weaponList = Minelayer3;
                break;
            case WeaponType.OrbLauncher1:
                weaponList = OrbLauncher1;
                break;
            case WeaponType.OrbLauncher2:
                weaponList = OrbLauncher2;
                break;
            case WeaponType.OrbLauncher3:
                weaponList = OrbLauncher3;
                break;
            case WeaponType.Bleeder1:
                weaponList = Bleeder1;
                break;
            case WeaponType.Bleeder2:
                weaponList = Bleeder2;
                break;
            case WeaponType.Bleeder3:
                weaponList = Bleeder3;
                break;
            case WeaponType.TemporalArtillery1:
                weaponList = TemporalArtillery1;
                break;
            case WeaponType.TemporalArtillery2:
                weaponList = TemporalArtillery2;
                break;
            case WeaponType.TemporalArtillery3:
                weaponList = TemporalArtillery3;
                break;
        }
        // Linear scan, so its cost grows with pool size, and older projectiles are reused before
        // newer ones.
        foreach(BaseProjectile bp in weaponList){
            if(bp.isActive() == false){
                return bp;
            }
        }
        LoadProjectiles (2, (int)wp); // If projectiles are all busy, load 2 more.
        // Null even though two projectiles were just added; the caller gets nothing this time and
        // a later call finds the new idle entries. Each request that finds the pool fully busy
        // adds two more, so a type whose pool stays busy keeps growing by two per call.
        return null;
    }
}
