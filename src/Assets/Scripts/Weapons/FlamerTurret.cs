/*
 * Runs a continuous flamethrower turret that, while it has a target and may fire, sweeps a fan of
 * sphere casts from every barrel and deals frame-scaled damage to each enemy they touch. Start
 * works out the fan's yaw angles once. Each frame, Update asks ReadyToFire. It applies damage only
 * after damageDelayCounter has built up past damageDelay, keeps the flame particles and audio
 * playing, and calls ResetCoolDown, which charges fuel for the frame and raises timeToNextFire
 * again. When readiness lapses, the effects stop and the delay counter drops to zero.
 */
using UnityEngine;

public class FlamerTurret : BaseWeapon
{
    public float inaccuracy;
    public WeaponType projectileToFire;
    public bool showDebugRays;
    public AudioSource audioSource;

    [Header("Barrel Firing")]
    public Transform[] firingPositions;
    public string muzzleEffectTag;
    private EffectsItem muzzleEffect;
    public Transform[] muzzleEffectPositions;
    public Animator head;
    public string FireAnimationName;
    private int fireAnimationNameHash;
    private int currentFirePoint;
    private int totalFirePoints;

    public string hitEffectString;
    private EffectsItem hitEffect;

    public ParticleSystem flameEffects;
    public LayerMask blockedBy;
    public float hitRadius = 0.1f;
    public float damageDelay = 0.1f;
    public float FlameThrowerAngle;
    public int damageSpikes;

    private float damageDelayCounter;
    private int totalSpikes;
    private float[] damageAngles;

    private int counthit;
    private Ray raycache;
    private float damagecache;
    private RaycastHit[] flameHitsInfo;
    private BaseEnemy hitEnemy;

    /// <summary>
    /// Only stores the enemy and marks the turret busy; aiming and firing happen in Update.
    /// </summary>
    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }

    public FlamerTurret()
    {
        return;
    }

    void Start()
    {
        base.Start();
        this.continuousFire = true;

        // The hit effect is looked up once; with a null tag hitEffect stays null and hits show no
        // effect.
        if (hitEffectString != null) { this.hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectString); }

        totalFirePoints = firingPositions.Length - 1;

        fireAnimationNameHash = Animator.StringToHash(FireAnimationName);

        // Range and fuel cost are changed in place here, once per Start, from their configured
        // values.
        this.range *= this.ti;
        this.fuelUsage /= this.bonusPowerUsage;
        
        //randomize progress time
        float aniTime = Random.Range(0.0f, 1.0f);
        // Layer -1 lets the Animator find the Idle state by name, and a normalized start time
        // between 0 and 1 offsets this turret's idle cycle.
        head.Play("Idle", -1, aniTime);

        if (muzzleEffectTag != null)
        {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }

        // Flames and sound start off; Update plays them only on frames where ReadyToFire holds.
        flameEffects.Stop();
        audioSource.Stop();

        //set up array to hold damage angles
        this.damageAngles = new float[this.damageSpikes];
        // The fan is centred on the barrel's forward with both edges included: for
        // FlameThrowerAngle 60 and damageSpikes 4, the step is 20, giving -30, -10, 10, 30.
        float curAngle = -this.FlameThrowerAngle / 2;
        this.damageAngles[0] = curAngle;
        for (int i = 1; i < this.damageSpikes; i++)
        {
            curAngle +=  this.FlameThrowerAngle / (this.damageSpikes - 1);
            this.damageAngles[i] = curAngle;
        }
        
        // Rays per damage frame across all barrels, e.g. 2 barrels times 4 spikes gives 8.
        this.totalSpikes = this.firingPositions.Length * this.damageSpikes;
    }

    protected bool ReadyToFire()
    {
        // Every test must pass: timeToNextFire exactly zero, a target, fuel left positive after
        // one cost (static turrets skip this), combat allowing fire, and not a fire-group turret
        // under fire control. With gameFuel 5, fuelUsage 10 and deduction 2, 5 - 5 is not above 0,
        // so it refuses.
        if (this.timeToNextFire == 0 && this.curTarget != null)
        {
            if (ShipController.control.gameFuel - this.fuelUsage / ShipController.control.TurretPowerUsageDeduction() > 0 || this.isStaticTurret)
            {
                if (CombatController.combatcontroller.CanPlayerFire())
                {
                    if (this.firegroup == true && CombatController.combatcontroller.FireControlled())
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    void Update()
    {
        base.Update();
        if (this.curTarget != null)
        {
            // The fire animation is replayed every frame a target exists, whether or not the
            // turret is ready.
            head.Play(this.fireAnimationNameHash);
            base.transform.LookAt(this.curTarget.transform, Vector3.up);
        }

        if (this.ReadyToFire())
        {                        
            // The counter stays at or above the delay while the turret stays ready, so after one
            // warm-up, damage lands every frame until readiness lapses.
            if (this.damageDelayCounter >= this.damageDelay)
            {
                for (int j = 0; j < this.firingPositions.Length; j++)
                {                    
                    // Scaled by deltaTime so damage per second does not depend on frame rate. Each
                    // ray applies it separately, so an enemy crossed by several spikes takes it
                    // several times. Example: turretDamage 20, deltaTime 0.02, bonuses 1 gives 0.4
                    // per ray.
                    this.damagecache = this.turretDamage * Time.deltaTime * this.bonusDamage * CombatController.combatcontroller.cooldownBonus;

                    for (int k = 0; k < this.damageAngles.Length; k++)
                    {
                        // Rotates the barrel's forward about world Y by the spike angle, so the
                        // fan spreads only sideways.
                        this.raycache = new Ray(this.firingPositions[j].position, Quaternion.Euler(0, this.damageAngles[k], 0) * firingPositions[j].forward);
                        
                        if (this.showDebugRays == true)
                        {
                            Debug.DrawRay(this.firingPositions[j].position, Quaternion.Euler(0, this.damageAngles[k], 0) * firingPositions[j].forward * this.Range, Color.red);
                        }

                        //be sure the length of the ray is the same as the raycast call, or the rays visuals aren't true to the attack
                        this.flameHitsInfo = Physics.SphereCastAll(this.raycache, this.hitRadius, this.range, this.blockedBy);

                        //do the ray hit
                        for (int i = 0; i < flameHitsInfo.Length; i++)
                        {
                            // The cast does not stop at the first collider and only sees blockedBy
                            // layers, so every Enemy-tagged collider along the ray is damaged;
                            // each is expected to carry BaseEnemy, as the result is used
                            // unchecked.
                            if (this.flameHitsInfo[i].collider.CompareTag("Enemy"))
                            {
                                this.hitEnemy = flameHitsInfo[i].collider.GetComponent<BaseEnemy>();
                                this.hitEnemy.DoDamage(null, this.damagecache, DamageType.Heavy);
                                if (this.hitEffect != null)
                                {
                                    // Direction runs from the barrel to the hit point, so the
                                    // effect points along the flame.
                                    this.hitEffect.Emit(this.flameHitsInfo[i].point, this.flameHitsInfo[i].point - this.firingPositions[j].position, 1, true);
                                }
                            }
                        }
                    }
                }
            }
            if (this.flameEffects.isPlaying == false)
            {
                this.flameEffects.Play();
            }
            if (this.audioSource.isPlaying == false)
            {
                this.audioSource.Play();
            }

            // The warm-up grows with cooldownBonus: delay 0.1, bonus 2 and deltaTime 0.02 add 0.04
            // a frame, passing the delay on the third frame.
            if (this.damageDelayCounter < this.damageDelay)
            {
                this.damageDelayCounter += Time.deltaTime * CombatController.combatcontroller.cooldownBonus;
            }
            
            // Runs on every ready frame, so fuel drains continuously while flaming.
            ResetCoolDown();                       
        }
        else
        {
            if (this.flameEffects.isPlaying == true) { this.flameEffects.Stop(); }
            if (this.audioSource.isPlaying == true) { this.audioSource.Stop(); }
            // Zeroing restarts the warm-up the next time the turret becomes ready.
            this.damageDelayCounter = 0;
        }
    }

    protected void ResetCoolDown()
    {
        if (!this.isStaticTurret)
        {
            // Fuel per frame is fuelUsage * deltaTime / deduction, e.g. 10 * 0.02 / 2 = 0.1;
            // static turrets pay nothing.
            CombatController.combatcontroller.deductFuel((this.fuelUsage * Time.deltaTime) / ShipController.control.TurretPowerUsageDeduction());
        }

        // coolDown / bonusCooldown plus a random part up to randomCooldownRange: 1 / 2 + up to 0.3
        // gives 0.5 to 0.8.
        this.timeToNextFire = this.coolDown / this.bonusCooldown + (Random.value * randomCooldownRange);
    }
}
