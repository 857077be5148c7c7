using UnityEngine;

public class ManuallyTurnOnPlayerEngine : MonoBehaviour
{
    public MoveTowards mt;

    // Start is called before the first frame update
    void Start()
    {
        mt.TurnOnMainEngineParticles();
        mt.enabled = false;
    }
}
