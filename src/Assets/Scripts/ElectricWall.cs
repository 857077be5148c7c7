/*
 * Damages and knocks back the player when a collider whose root object is tagged Player touches
 * this wall, with a short cooldown between hits. Update counts the cooldown down and reopens
 * canhit, and OnCollisionEnter applies damage, an optional hit effect and an impulse. TurnOn and
 * TurnOff switch the sprite, collider, particle effects and icon together with the on flag. With
 * distance optimization enabled, a coroutine started in Start toggles the collider by the ship's
 * distance every half second, and it stops once on is false.
 */
using UnityEngine;
using System.Collections;

public class ElectricWall : MonoBehaviour
{
    public ParticleSystem Effects;
    public float HitDamage = 1000f;
    public float PushForce = 100000f;
    public string HitEffectString;
    public GameObject icon;
    protected EffectsItem HitEffect;
    /// <summary>
    /// Cooldown in seconds, set to hitTime on each hit; at 0.1 s and 60 fps it keeps canhit false
    /// for about six frames.
    /// </summary>
    private float hitTimer;
    protected bool on = true;
    bool canhit = true;
    float hitTime = 0.1f;

    [Header("Optimization")]
    public bool disableObjectsOnDistanceCheck;
    public float optimizationDistance = 50f;
    private float sqrOptimizationDistance;
    private Vector3 distanceCache;
    private float magnitudeCache;
    private Collider col;

    void Start()
    {
        col = GetComponent<Collider>();
        // The effect is looked up by id only when none was assigned beforehand.
        if (HitEffect == null && HitEffectString != string.Empty)
        {
            HitEffect = EffectsController.effectscontroller.GetParticleByID(HitEffectString);
        }
        if (disableObjectsOnDistanceCheck)
        {
            // Squared so Optimize can compare against sqrMagnitude without a square root; 50
            // becomes 2500.
            sqrOptimizationDistance = Mathf.Pow(optimizationDistance, 2);
            StartCoroutine(Optimize());

        }
    }
    void Update()
    {
        if (hitTimer > 0)
        {
            hitTimer -= Time.deltaTime;
            canhit = false;
        }
        else
        {
            canhit = true;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (on)
        {
            // Here col is the Collision, not the collider field. The first player contact clears
            // canhit, so at most one contact per collision deals damage.
            foreach (ContactPoint item in col.contacts)
            {
                if (((item.otherCollider).GetComponent<Transform>().root).CompareTag("Player") && canhit)
                {
                    CombatController.combatcontroller.deductHealth((int)HitDamage, item.point, false);
                    if (HitEffect != null)
                    {
                        HitEffect.Emit(item.point, item.normal, 1, true);
                    }
                    // Pushes the touching body back along the reversed contact normal as an
                    // instant impulse; the other collider needs an attached Rigidbody.
                    item.otherCollider.attachedRigidbody.AddForce(item.normal * -1 * PushForce, ForceMode.Impulse);
                    hitTimer = hitTime;
                    canhit = false;
                }

            }
        }
    }

    public void TurnOn()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        col.enabled = true;
        Effects.Play();
        if (icon != null)
        {
            icon.SetActive(true);
        }
        on = true;
    }

    public void TurnOff()
    {
        if (GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
        if (col != null)
        {
            col.enabled = false;
        }
        if (Effects != null)
        {
            Effects.Stop();
        }
        if (icon != null)
        {
            icon.SetActive(false);
        }
        on = false;
    }

    IEnumerator Optimize()
    {
        while (on)
        {
            // With no cached ship transform, distanceCache keeps its last value; it starts as a
            // zero vector, which counts as in range and enables the collider.
            if (SetStaticShipObject.shipTransformCache != null)
            {
                distanceCache = SetStaticShipObject.shipTransformCache.position - transform.position;
            }
            magnitudeCache = distanceCache.sqrMagnitude;
            if (magnitudeCache < sqrOptimizationDistance)
            {
                if (!col.enabled)
                {
                    col.enabled = true;
                }
            }
            else
            {
                if (col.enabled)
                {
                    col.enabled = false;
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }
}
