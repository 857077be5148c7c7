/*
 * Drives a mining beam at an asteroid. setRoid registers with the asteroid and starts firing; each
 * Update, while fuel lasts and a roid-layer raycast hits within range, it aims the turret, draws
 * the beam to the hit, drains fuel and emits timed muzzle and hit effects. setFading maps outside
 * aim progress onto beam width and colours. When firing stops the laser deregisters, hides the
 * beam and particles, fades the sound over audioTime and restores the starting look. Start fixes
 * damage and derives fuel use from fuelCurve.
 */
using System;
using UnityEngine;

public class MiningLaser : BaseWeapon, ITargetable {
    protected Vector3 target;
    protected bool isActivelyFiring;

    public GameObject turret;
    public Animator turretAnimator;
    public string fireAnimationString;
    public LayerMask roidLayer;

    public LineRenderer laserLineRenderer;
    protected ParticleSystem[] particles;

    protected GameObject sparkEmitter;
    protected MiningLaserSpark mls;
    protected ParticleSystem sparkParts;

    public Asteroid attacking;
    public Transform firingPoint;
    public Vector3 hitPoint;

    public AudioSource miningSound;
    public AudioClip clipToPlay;
    public AudioClip defaultClip;
    public AudioClip defaultClipScrap;

    public float audioTime;
    protected float audioTimer;
    protected float audioVolume;

    protected int fireAnimationStringHash;

    public AnimationCurve fuelCurve;
    public float maxDamage;

    [Header("Look and Feel")]
    [Tooltip("The width of the beam at the start of zappin.")]
    public float startWidth;
    [Tooltip("The width of the beam at the end of zappin.")]
    public float endWidth;
    [Tooltip("The color of the beam at the start of zappin, turret side.")]
    public Color turretStartColor;
    [Tooltip("The color of the beam at the end of zappin, turret side.")]
    public Color turretEndColor;
    [Tooltip("The color of the beam at the start of zappin, target side.")]
    public Color targetStartColor;
    [Tooltip("The color of the beam at the end of zappin, target side.")]
    public Color targetEndColor;
    public string muzzleEffectTag;
    protected EffectsItem muzzleEffect;
    public float muzzleEffectEmitWait;
    public Transform muzzleEffectLocation;
    protected float muzzleEffectEmitWaitTimer;
    public string hitEffectTag;
    protected EffectsItem hitEffect;
    public float hitEffectEmitWait;
    protected float hitEffectEmitWaitTimer;

    #region private variables
    protected float timeToFade = 0f;
    protected float currentWidth;
    protected Color currentTurretColor;
    protected Color currentTargetColor;

    protected Vector3 distance;
    protected RaycastHit hitRoid;

    public float autoMineRadius;
    #endregion

    [Header("Bagger Bagger Bagger")]
    public float resourceEfficiencyMulti = 1.0f;

    #region Getters / Setters

    public bool IsActivelyFiring {
        get {
            return isActivelyFiring;
        }
    }

    /// <summary>
    /// Only stops firing; the next Update deregisters from the asteroid and drops it.
    /// </summary>
    public void clearTarget() {
        isActivelyFiring = false;
    }

    public bool HasTarget() {
        return isActivelyFiring;
    }

    /// <summary>
    /// Drops the asteroid without calling DeRegisterWeapon on it.
    /// </summary>
    public void FullyClearTarget() {
        isActivelyFiring = false;
        attacking = null;
    }

    /// <summary>
    /// Turns elapsed over total aim time into the blend fraction for width and colours: 1 of 4
    /// seconds gives 0.25.
    /// </summary>
    public void setFading(float newAimTimer, float newAimTime) {
        timeToFade = newAimTimer / newAimTime;
    }

    /// <summary>
    /// Deregisters from the previous asteroid only when it differs, registers with the new one,
    /// picks the scrap or normal mining clip and starts firing; roid must not be null.
    /// </summary>
    public void setRoid(Asteroid roid) {
        if (attacking != null) {
            if (attacking != roid) {
                attacking.DeRegisterWeapon(this);
            }
        }
        attacking = roid;
        roid.RegisterWeapon(this);
        if (!roid.isScrapRoid) {
            if (miningSound.clip != defaultClip) {
                miningSound.clip = defaultClip;
            }
        } else {
            if (miningSound.clip != defaultClipScrap) {
                miningSound.clip = defaultClipScrap;
            }
        }
        isActivelyFiring = true;
    }

    public void setTarget(GameObject gameObject) {
    }

    public void setTarget(Vector3 target) {
    }
    #endregion

    #region Unity Standard Methods
    // Use this for initialization
    void Start () {
        // The inspector volume becomes the full level that later fades start from.
        audioVolume = miningSound.volume;
        WeaponControl.weaponcontrol.AddMiningLaser(this);
        particles = GetComponentsInChildren<ParticleSystem>(true);
        if (muzzleEffectTag != string.Empty) {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }
        if (hitEffectTag != string.Empty) {
            hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
        }

        // Range is fixed at 20 whatever was set on the prefab.
        range = 20;
        attacking = null;
        fireAnimationStringHash = Animator.StringToHash(fireAnimationString);
        // Ship upgrades set damage, capped at maxDamage, then the loot box bonus is applied after
        // the cap, so 12 capped to 10 with a bonus of 1.2 ends at 12; fuel use is read off
        // fuelCurve at that final damage.
        turretDamage = ShipController.control.MiningLaserDamage(turretDamage);
        if (turretDamage > maxDamage) {
            turretDamage = maxDamage;
        }
        turretDamage = this.turretDamage * LootboxController.instance.GetBonusValue(LootboxBonusType.MiningLaserPower);
        fuelUsage = fuelCurve.Evaluate(turretDamage);
        timeToFade = 0.0f;
        currentWidth = startWidth;
        currentTurretColor = turretStartColor;
        currentTargetColor = targetStartColor;
        cacheTransform = this.transform;
    }
	
    void Update() {
        // A fire group held back by fire control stops firing this frame.
        if (firegroup && CombatController.combatcontroller.FireControlled()) {
            isActivelyFiring = false;
        }
        // The asteroid vanished while firing, so the target is dropped.
        if (isActivelyFiring && attacking == null) {
            FullyClearTarget();
        }
        if (isActivelyFiring) {
            // checkFuel receives one frame's draw, but fuel is taken only further down when the
            // raycast hits.
            if (CombatController.combatcontroller.checkFuel(fuelUsage / ShipController.control.TurretPowerUsageDeduction() * Time.deltaTime)) {
                // Restarts the sound if it stopped or is partway through a fade-out, and puts it
                // back to full volume.
                if (!miningSound.isPlaying || miningSound.volume < audioVolume) {
                    audioTimer = 0.0f;
                    miningSound.Play();
                    miningSound.volume = audioVolume;
                }
                if (!laserLineRenderer.enabled) {
                    laserLineRenderer.enabled = true;
                    foreach (ParticleSystem system in particles) {
                        system.Play();
                    }
                }
                turretAnimator.SetTrigger(fireAnimationStringHash);
                turret.transform.LookAt(attacking.transform.position, transform.up);
                distance = attacking.transform.position - turret.transform.position;
                // Casts from the line renderer toward the asteroid's centre within Range on the
                // roid layer; a miss, such as an asteroid beyond 20 units, stops firing and the
                // teardown below runs this same frame.
                if (Physics.Raycast(laserLineRenderer.transform.position, distance, out hitRoid, this.Range, roidLayer)) {
                    CombatController.combatcontroller.deductFuel((fuelUsage / ShipController.control.TurretPowerUsageDeduction()) * Time.deltaTime);
                    laserLineRenderer.SetPosition(0, firingPoint.position);
                    laserLineRenderer.SetPosition(1, hitRoid.point);
                    hitPoint = hitRoid.point;
                } else {
                    isActivelyFiring = false;
                }
                
                if (muzzleEffect) {
                    // Each effect fires once its timer passes its wait, then restarts from zero,
                    // so it emits about every wait seconds.
                    if (muzzleEffectEmitWaitTimer> muzzleEffectEmitWait) {
                        muzzleEffect.Emit(muzzleEffectLocation.position, firingPoint.forward, 1, true);
                        muzzleEffectEmitWaitTimer = 0.0f;
                    } else {
                        muzzleEffectEmitWaitTimer += Time.deltaTime;
                    }
                }
                if (hitEffect != null) {
                    if(hitEffectEmitWaitTimer > hitEffectEmitWait) {
                        hitEffect.EmitFromPointLookAtTransform(hitRoid.point, this.transform);
                        hitEffectEmitWaitTimer = 0.0f;
                    } else {
                        hitEffectEmitWaitTimer += Time.deltaTime;
                    }
                }
                // The look only changes while the fade fraction is positive; at 0 the values reset
                // when firing stopped are kept.
                if (timeToFade > 0.0f) {
                    currentWidth = Mathf.Lerp(startWidth, endWidth, timeToFade);
                    laserLineRenderer.startWidth = currentWidth;
                    laserLineRenderer.endWidth = currentWidth;
                    currentTurretColor = Color.Lerp(turretStartColor, turretEndColor, timeToFade);
                    currentTargetColor = Color.Lerp(targetStartColor, targetEndColor, timeToFade);
                    laserLineRenderer.startColor = currentTurretColor;
                    laserLineRenderer.endColor = currentTargetColor;
                }
            } else {
                isActivelyFiring = false;
            }
        }
        // Runs every frame while not firing, including the frame firing stops.
        if (!isActivelyFiring) {
            if (attacking != null) {
                attacking.DeRegisterWeapon(this);
                attacking = null;
            }
            if (laserLineRenderer.enabled) {
                laserLineRenderer.enabled = false;
            }
            for (int i = 0; i < particles.Length; ++i) {
                if (particles[i].isEmitting) {
                    particles[i].Stop();
                }
            }
            if (miningSound.isPlaying) {
                audioTimer += Time.deltaTime;
                // Linear fade from audioVolume to zero over audioTime: with audioTime 0.5, after
                // 0.25 seconds the volume is half, and past 0.5 the sound stops.
                miningSound.volume = Mathf.Lerp(audioVolume, 0.0f, audioTimer / audioTime);
                if (audioTimer > audioTime) {
                    miningSound.Stop();
                }
            }
            // Restores the starting width and colours so the next shot begins unfaded.
            timeToFade = 0.0f;
            currentWidth = startWidth;
            currentTurretColor = turretStartColor;
            currentTargetColor = targetStartColor;
            laserLineRenderer.startWidth = currentWidth;
            laserLineRenderer.endWidth = currentWidth;
            laserLineRenderer.startColor = turretStartColor;
            laserLineRenderer.endColor = targetStartColor;
        }
    }
    #endregion

    /// <summary>
    /// Scales the stored damage by the combat controller's cooldownBonus at the moment of the call.
    /// </summary>
    public virtual float GetTurretDamage() {
        return turretDamage * CombatController.combatcontroller.cooldownBonus;
    }

    /// <summary>
    /// Enemies are ignored; this weapon takes its target only through setRoid.
    /// </summary>
    public override void Target(BaseEnemy enem) {
    }
}
