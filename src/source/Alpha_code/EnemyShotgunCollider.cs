/*
 * When a particle hits the player, it pushes the ship away from this object with an impulse of
 * forceToApply. It also removes Damage health and plays an optional hit sound.
 */
using UnityEngine;

public class EnemyShotgunCollider : MonoBehaviour
{
    private Vector3 direction;
    public float forceToApply;
    public int Damage;
    public AudioSource hitSound;

    private void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Player"))
        {
            direction = SetStaticShipObject.shipTransformCache.position - transform.position;
            direction = direction.normalized;
            SetStaticShipObject.rigidbody.AddForce(direction * forceToApply, ForceMode.Impulse);
            CombatController.combatcontroller.deductHealth(Damage, SetStaticShipObject.shipTransformCache.position, false);
            if(hitSound != null)
            {
                hitSound.Play();
            }
        }
    }
}
