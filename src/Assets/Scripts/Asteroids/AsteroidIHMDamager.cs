/*
 * Hurts a health manager whenever a live asteroid enters this trigger and makes the asteroid
 * explode, with a hit effect at its position. The story flag can switch the damage off; the effect
 * and explosion still happen.
 */
using UnityEngine;

public class AsteroidIHMDamager : MonoBehaviour
{
    public ItemHealthManager ihm;
    public float damagePerHit;

    public string hitEffect;
    protected EffectsItem effect;

    public string deactivateFlagString;
    protected StoryFlag deactivateFlag;



    private void Start()
    {
        if (EffectsController.effectscontroller.GetParticleByID(hitEffect) != null)
        {
            effect = EffectsController.effectscontroller.GetParticleByID(hitEffect);
        }

        deactivateFlag = StoryController.controller.findFlagByTag(deactivateFlagString);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Asteroids"))
        {
            if (col.gameObject.GetComponent<Asteroid>() != null)
            {
                if (!col.gameObject.GetComponent<Asteroid>().isdead)
                {
                    effect.Emit(col.gameObject.transform.position, Vector3.up, 1, true);
                    if (!deactivateFlag.set)
                    {
                        // Damage grows with the asteroid's x scale: 10 per hit on an asteroid
                        // scaled 2 deals 20.
                        ihm.takeDamage(damagePerHit * col.gameObject.transform.localScale.x);
                    }
                    col.gameObject.GetComponent<Asteroid>().ExplodeDefineDamage();
                }
            }
        }
    }
}
