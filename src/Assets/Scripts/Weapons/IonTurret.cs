/*
 * Drives a beam turret that fires timed bursts. When the base weapon reports ready, Update starts
 * a burst. The beam mesh grows to full length over fullLengthTime, and a sphere cast along the
 * turret's forward damages enemies every frame. After FireTime the burst ends with a stop sound.
 * Between bursts the turret snaps to face its target; during a burst it turns at a capped rate,
 * yaw only. The firing flag links these phases and also switches continuousFire on and off.
 */
using UnityEngine;

public class IonTurret : BaseWeapon
{
    public float inaccuracy = 1;
    
    public Transform firePosition;
    public ParticleSystem ionEffect;
    public string ionHitEffectTag;
    protected EffectsItem ionHitEffect;

    [Header("Animation Settings")]
    public Animator turretHead;
    public string fireAnimationString;

    [Header("Sound Effect Settings")]
    public AudioSource ionChargeSound;
    public AudioSource ionFireLoop;
    public AudioSource ionStopSound;

    [Range(0, 1)]
    public float volumeRangeMin;
    [Range(0, 1)]
    public float volumeRangeMax;    
    [Range(0, 1)]
    public float pitchRangeMin;    
    [Range(0, 1)]
    public float pitchRangeMax;
    
    public Transform ionLine;
    public MeshRenderer ionLineMesh;
    public GameObject ionBeamMuzzle;
    public float startLength;
    public float endLength;
    public float fullLengthTime;
    private float fullLengthTimer;
    public float rotationSpeed;
    public float maxAnglePerSecond;

    public float FireTime;
    public float damagePerSecond;
    public float hitRadius;    
    private float FireTimer;

    private bool firing;
    private int fireAnimationStringHash;

    private Quaternion cacheRotation;
    private BaseEnemy be;
    private Collider col;
    private float damage;
    private Ray ray;
    private RaycastHit[] hits;
    private RaycastHit rch;
    private Vector3 targetDirection;
    private Vector3 currentForward;
    private Vector3 newForward;
    private Quaternion rot;

    public override void Target(BaseEnemy enem)
    {
        curTarget = enem;
        busy = true;
    }

    void Start()
    {
        base.Start();
        // Fuel cost is divided by ti once, in place.
        fuelUsage /= this.ti;
        FireTimer = 0;
        fullLengthTimer = 0;

        if (ionHitEffectTag != null)
        {
            ionHitEffect = EffectsController.effectscontroller.GetParticleByID(ionHitEffectTag);
        }

        //randomize progress time
        float aniTime = Random.Range(0.0f, 1.0f);
        // The normalized start time between 0 and 1 offsets this turret's idle cycle from others.
        turretHead.Play("Idle", -1, aniTime);

        fireAnimationStringHash = Animator.StringToHash(fireAnimationString);
    }

    void Update()
    {
        base.Update();
        // Outside a burst the turret faces the target instantly; during one it turns gradually in
        // the branch below.
        if (curTarget != null && !firing)
        {
            this.transform.LookAt(curTarget.transform, transform.up);

        }
        else if (curTarget != null)
        {
            targetDirection = (curTarget.transformCache.position - cacheTransform.position).normalized;
            currentForward = cacheTransform.forward;
            // The turn is capped twice. With rotationSpeed 2 and deltaTime 0.02, the slerp moves
            // 4% of the way, 3.6 degrees for a 90-degree gap. A maxAnglePerSecond of 100 allows 2
            // degrees, so the second slerp cuts it to 2/3.6 of that step.
            newForward = Vector3.Slerp(currentForward, targetDirection, Time.deltaTime * rotationSpeed);
            var angleChange = Vector3.Angle(currentForward, newForward);
            var maxAngle = maxAnglePerSecond * Time.deltaTime;
            if (angleChange > maxAngle) { newForward = Vector3.Slerp(currentForward, newForward, maxAngle / angleChange); }

            transform.forward = newForward;
            
            rot = transform.rotation;
            // Pitch and roll are dropped so the beam stays level and only yaw follows the target.
            rot = Quaternion.Euler(new Vector3(0, rot.eulerAngles.y, 0));
            transform.rotation = rot;

            // The fire trigger is set on every frame of a burst that has a target.
            turretHead.SetTrigger(fireAnimationStringHash);
        }

        if (firing)
        {
            // Length comes from the timer before this frame's increment, so the scale lags a
            // frame: endLength 10, fullLengthTime 0.5, timer 0.25 gives 5.
            float l = endLength * (fullLengthTimer / fullLengthTime);

            if (fullLengthTimer < fullLengthTime)
            {
                fullLengthTimer += Time.deltaTime;
                ionLine.transform.localScale = new Vector3(l, ionLine.transform.localScale.y, 1);

                // On the frame the timer crosses full length, the fire loop is scheduled 0.9
                // seconds later with random pitch and volume.
                if (fullLengthTimer > fullLengthTime)
                {
                    ionFireLoop.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                    ionFireLoop.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                    ionFireLoop.PlayDelayed(0.9f);
                }
            }
            else
            {
                // Once growth ends, the beam is set to exactly endLength, covering the last step's
                // shortfall.
                if (ionLine.transform.localScale.x != endLength)
                {
                    ionLine.transform.localScale = new Vector3(endLength, ionLine.transform.localScale.y, 1);
                }
            }

            if (FireTimer < FireTime)
            {
                FireTimer += Time.deltaTime;
                // Clearing firing here also skips the damage cast below on the burst's final
                // frame.
                if (FireTimer > FireTime)
                {
                    firing = false;
                    ionLineMesh.enabled = false;
                    ionBeamMuzzle.SetActive(false);
                    ionFireLoop.Stop();
                    ionStopSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
                    ionStopSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
                    ionStopSound.Play();
                    this.continuousFire = false;
                }
            }

            if (firing == true)
            {
                ray = new Ray(cacheTransform.position, cacheTransform.forward);
                // No layer mask is passed, so all layers are cast against and every Enemy-tagged
                // collider on the line is hit. Damage per frame is damagePerSecond * deltaTime *
                // bonusDamage, e.g. 50 * 0.02 * 1.5 = 1.5.
                hits = Physics.SphereCastAll(ray, hitRadius, range);
                damage = damagePerSecond * Time.deltaTime * bonusDamage;
                for (int i = 0; i < hits.Length; i++)
                {
                    rch = hits[i];
                    col = rch.collider;

                    if (col.CompareTag("Enemy"))
                    {
                        be = col.GetComponent<BaseEnemy>();
                        be.DoDamage(null, damage, DamageType.Heavy);

                        EmitEffectsAtPosition(rch.point, cacheTransform.forward);
                    }
                }
            }
        }

        // A new burst starts only when none is running; starting one sets continuousFire and
        // resets the cooldown.
        if (ReadyToFire() && !firing)
        {
            firing = true;
            this.continuousFire = true;
            ResetCoolDown();
            ionChargeSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
            ionChargeSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
            ionChargeSound.Play();
            ionLineMesh.enabled = true;
            ionBeamMuzzle.SetActive(true);
            // The beam collapses to zero length and both timers restart, so growth and burst
            // length count from this frame.
            ionLine.localScale = new Vector3(0f, ionLine.localScale.y, 1f);
            fullLengthTimer = 0;
            FireTimer = 0;
        }
        // Hides the beam whenever no burst is running, whatever ended it.
        if (!firing && ionLineMesh.enabled)
        {
            ionLineMesh.enabled = false;
        }

    }
    
    private void EmitEffectsAtPosition(Vector3 position, Vector3 forward)
    {
        // Emits nothing when no hit effect was resolved in Start.
        if (ionHitEffect)
        {
            ionHitEffect.Emit(position, forward, 1, true);
        }
    }
    /// <summary>
    /// Starts the fire loop at once, without the delay or randomized pitch and volume used in
    /// Update.
    /// </summary>
    private void PlaySoundLoop()
    {
        ionFireLoop.Play();
    }
}
