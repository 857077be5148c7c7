/*
 * Each frame, lets the pathfinding agent move only while the enemy is alive and neither the story
 * nor CombatController blocks enemies. It plays the engine particles while the agent's rigidbody
 * speed is above minVelocityCutoff and stops them otherwise.
 */
using UnityEngine;
using Pathfinding;

public class EnemyMoveTowardsPlayer : MonoBehaviour
{
    public ItemHealthManager healthManager;

    public AIPathAgent apa;

    public ParticleSystem[] engineParticles;

    public float minVelocityCutoff;

    private bool engineson = true;

    // Use this for initialization
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        // A dead enemy returns early, so its engine particles stay in whatever state they were
        // last set to.
        if (healthManager.dead)
        {
			apa.canMove = false;
            return;
        }
        else if (StoryController.controller.BusyWithStory()|| CombatController.combatcontroller.CanEnemyFire() == false)
        {
            apa.canMove = false;
        }
        else
        {
            apa.canMove = true;
        }

        // The engineson flag makes Play and Stop run only when movement starts or stops; it starts
        // true, so the particles count as playing at first.
        if (apa.RBVelocity() > minVelocityCutoff) // when actually moving
        {
            if (!engineson)
            {
                EnableParticles();
                engineson = true;
            }
        }

        else if (engineson)
        {
            DisableParticles();
            engineson = false;
        }
    }

    private void EnableParticles()
    {
        for (int i = 0; i < engineParticles.Length; i++)
        {
            engineParticles[i].Play();
        }
    }

    private void DisableParticles()
    {
        for(int i =0;i <engineParticles.Length; i++)
        {
            engineParticles[i].Stop();
        }
    }
}
