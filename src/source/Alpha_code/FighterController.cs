/*
 * Runs two endless Invoke loops. The engine animator's Speed switches between 5 and 0 every
 * second, starting after one second. The lasers get a Fire trigger every two seconds, starting
 * after two.
 */
using UnityEngine;

public class FighterController : MonoBehaviour
{

    public Animator[] LaserEffects;
    public Animator EngineEffects;
    float Speed;
	// Use this for initialization
	void Start ()
    {
        Invoke("ActivateEngines", 1f);
        Invoke("FireTheLasers", 2f);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void FireTheLasers()
    {
        foreach (Animator A in LaserEffects)
        {
            A.SetTrigger("Fire");
        }
        Invoke("FireTheLasers", 2f);
    }
    void ActivateEngines()
    {
        Speed = 5f;
        EngineEffects.SetFloat("Speed", Speed);
        Invoke("DeactivateEngines", 1f);
    }
    void DeactivateEngines()
    {
        Speed = 0f;
        EngineEffects.SetFloat("Speed", Speed);
        Invoke("ActivateEngines", 1f);
    }
}
