/*
 * While the player ship is within damageDistance, deducts health every frame, scaled by frame time
 * and linkedIHM's damageMultiplier. A damage effect is emitted at the ship every effectWaitTime
 * seconds.
 */
using UnityEngine;

/// <summary>
///  deals constant damage to player shield to use it up and make it weaker
/// </summary>

public class NuclearReactor : MonoBehaviour
{
    public ItemHealthManager linkedIHM;
    public string damageEffectTag;
    private EffectsItem damageEffect;
    public float damageDistance = 20f;
    public float damagePerSecond = 1000f;
    private float timer;
    public float effectWaitTime = 0.2f;

    void Start()
    {
        if (damageEffectTag != null)
        {
            damageEffect = EffectsController.effectscontroller.GetParticleByID(damageEffectTag);
        }
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, SetStaticShipObject.shipTransformCache.position) < damageDistance)
        {
            // The timer is not reset when the ship leaves, so the next effect can come early.
            timer += Time.deltaTime;
            if (timer > effectWaitTime)
            {
                timer = 0;
                if (damageEffect != null)
                {
                    damageEffect.Emit(SetStaticShipObject.shipTransformCache.position, Vector3.up, 1, true);
                }
            }
            //damage the player
            CombatController.combatcontroller.deductHealth((int)(damagePerSecond * Time.deltaTime * linkedIHM.damageMultiplier), SetStaticShipObject.shipTransformCache.position, false);
        }
    }
}
