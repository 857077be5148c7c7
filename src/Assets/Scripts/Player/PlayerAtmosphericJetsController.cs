/*
 * Plays the jet particles while the shared ship rigidbody is slower than speedGate and stops them
 * once it is faster. Velocity is checked only on every sixth frame.
 */
using UnityEngine;

public class PlayerAtmosphericJetsController : MonoBehaviour
{
    public float speedGate = 5f;
    private bool activated;
    public bool inUse;
    public ParticleSystem[] jets;

    private float frameCheckCounter;
    private float frameCheckLimit = 5f;
    // Start is called before the first frame update
    void Start()
    {
        // Objects not marked inUse turn themselves off before their first Update.
        if (!inUse)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        frameCheckCounter++;
        // The counter passes 5 at 6 and is then reset to 0, so the check runs every sixth frame.
        if (frameCheckCounter > frameCheckLimit)
        {
            frameCheckCounter = 0;
            if (!activated)
            {
                Vector3 vel = SetStaticShipObject.rigidbody.velocity;
                if (vel.magnitude < speedGate)
                {
                    this.activated = true;
                    for (int i = 0; i < jets.Length; i++)
                    {
                        jets[i].Play();
                    }
                }
            }
            // A speed exactly equal to speedGate neither starts nor stops the jets, so the current
            // state is kept.
            if (activated)
            {
                if (SetStaticShipObject.rigidbody.velocity.magnitude > speedGate)
                {
                    this.activated = false;
                    for (int i = 0; i < jets.Length; i++)
                    {
                        jets[i].Stop();
                    }

                }
            }
        }
    }
}
