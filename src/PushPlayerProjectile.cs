using UnityEngine;

public class PushPlayerProjectile : BaseEnemyProjectile
{

    public GameObject effect;

    public float steeringRate;

    public float pushForceOnHit;

    private Vector3 ptarget;		// position of the target

    public bool trackPlayer;

    // Use this for initialization
    void Start()
    {
        // Static information
        base.Start();
    }

    void OnEnable()
    {
        base.OnEnable();

        effect.SetActive(true);
    }
    // Update is called once per frame
    void Update() 
    {
        base.Update();
        if (!hitPlayer)
        {
            // move forward
            transformCache.position += transformCache.forward * Time.deltaTime * speed * CombatController.combatcontroller.temporalFieldTimeSlowAmount;

            // if can track
            if (tracking)
            {
                // look at player
                Quaternion newRot = transformCache.rotation;
                Quaternion targetRot;

                if (!trackPlayer)
                {
                    // only track at the time of firing!
                    targetRot = Quaternion.LookRotation(ptarget - transformCache.position);
                }
                else
                {
                    // track the players position in general
                    targetRot = Quaternion.LookRotation(SetStaticShipObject.shipTransformCache.position - transformCache.position);
                }

                // Very simple tracking 
                newRot = Quaternion.Slerp(newRot, targetRot, steeringRate * Time.deltaTime * CombatController.combatcontroller.temporalFieldTimeSlowAmount);
                Vector3 euler = newRot.eulerAngles;

                // zero out other rotations
                euler.z = 0;
                euler.x = 0;

                newRot = Quaternion.Euler(euler);

                transformCache.rotation = newRot;

            }
        }

        // Hit player
        if (hitPlayer && !processHit)
        {
            co.enabled = false;

            if (soundLoop != null)
            {
                soundLoop.Stop();
            }


            Invoke("Destroy", 0.5f);
            CombatController.combatcontroller.deductHealth((int)(damage * damageMultiplier), transformCache.position);

            processHit = true;
            effect.SetActive(false);
            if (hitParticle != null)
                hitParticle.Emit(transformCache.position, -transformCache.forward, hitEffectEmit, true);

            // pushes the player ship away from the projectile - can be used as a knockback
            SetStaticShipObject.rigidbody.AddForce((SetStaticShipObject.shipTransformCache.position - transformCache.position).normalized * pushForceOnHit, ForceMode.Impulse); 
        }

    }


    void Destroy()
    {
        gameObjectCache.SetActive(false);
    }

    public override void Fire(GameObject target)
    {
    }

    public override void Fire(Vector3 target)
    {
        if (!isActive())
        {
            gameObject.SetActive(true);

            // kinda hacky but for now we set the target to the given position and our update can effectively 
            // use the moving player position - making our missile move full speed to the given position of the player!
            ptarget = target;
        }
    }

    public override void Fire(Vector3 target, Vector3 start, Quaternion rotation)
    {
    }

    public override void FireForward(Vector3 forward)
    {
        if (!isActive())
        {
            gameObject.SetActive(true);
            transform.forward = forward;
        }
    }
}
