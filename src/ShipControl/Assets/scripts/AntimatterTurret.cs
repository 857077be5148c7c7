/*
 * A turret that turns to face its current target and, when ready, fires one pooled projectile from
 * every firing position in the same frame. Each shot emits muzzle effects and triggers the head's
 * fire animation before the cooldown restarts. Target only stores the enemy and marks the turret
 * busy. Readiness requires the cooldown at zero, enough fuel or a static turret, and combat
 * permitting fire.
 */
using UnityEngine;

public class AntimatterTurret : BaseWeapon
{
    public WeaponType projectileToFire;

    [Header("Multifire Barrels")]
    public Transform[] firingPositions;                // the palce projectiles will fire for single and multiple shots
    public string muzzleEffectTag;
    private EffectsItem muzzleEffect;
    public Transform[] muzzleEffectPositions;          // where the muzzle effect is emitted

    public Animator head;                              // any extra head handling
    public string FireAnimationName;                   // animation name
    private int fireAnimationNameHash;                 // cached hash of the fire animation name

    private int currentFirePoint;
    private int totalFirePoints;

    public float inaccuracy = 1f;

    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }

    void Start()
    {
        base.Start();
        totalFirePoints = firingPositions.Length - 1;
        fireAnimationNameHash = Animator.StringToHash(FireAnimationName);
        // Range and fuel use are scaled once at Start by the inherited ti and bonusPowerUsage
        // values, so later changes to those values have no effect here.
        range *= ti;

        fuelUsage = fuelUsage / bonusPowerUsage;

        // A random start point in the idle animation keeps several turrets from idling in step.
        float sine = Random.Range(0f, 1f);
        head.Play("Idle", -1, sine);

        if(muzzleEffectTag != null)
        {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }
    }

    private bool ReadyToFire()
    {

        // Fires only when timeToNextFire is exactly 0, not merely at or below it.
        if(timeToNextFire == 0f && curTarget != null)
        {
            // Fuel must stay above zero after paying fuelUsage divided by the ship's turret
            // deduction; static turrets skip the fuel test.
            if(ShipController.control.gameFuel - (fuelUsage / ShipController.control.TurretPowerUsageDeduction()) > 0 || isStaticTurret)
            {
                if(CombatController.combatcontroller.CanPlayerFire() == true)
                {
                    if(firegroup && CombatController.combatcontroller.FireControlled())
                    {

                        return false;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    void Update()
    {
        base.Update();
        if(curTarget != null)
        {
            transform.LookAt(curTarget.transform, Vector3.up);
        }
        if(ReadyToFire())
        {
            for(int i = 0; i < firingPositions.Length; i++)
            {
                BaseProjectile another = ProjectilePool.pool.GetProjectile(projectileToFire);
                if(another != null)
                {
                    another.SetBonus(bonusDamage, ti);
                    another.Fire(curTarget.transform.position, firingPositions[i].position, firingPositions[i].rotation);

                    // Every muzzle position emits for every projectile, so three barrels and two
                    // muzzle positions give six effects per volley.
                    for(int j = 0; j < muzzleEffectPositions.Length; j++)
                    {
                        if(muzzleEffect)
                        {
                            muzzleEffect.Emit(muzzleEffectPositions[j].position, another.transform.forward, 1, true);
                        }
                    }
                    head.SetTrigger(FireAnimationName);
                }
            }

            ResetCoolDown();
        }
    }
}
