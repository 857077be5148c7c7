/*
 * Passes a story flag on to the belt. A flag already set at Start stops the belt immediately,
 * while one set later starts its gradual stop. In both cases this object then deactivates itself,
 * so the belt is told only once.
 */
using UnityEngine;

public class StopBeltOnFlag : MonoBehaviour
{
    public AsteroidBelt belt;
    public string flagToWatch;
    protected StoryFlag flag;
    // Use this for initialization
    void Start()
    {
        flag = StoryController.controller.findFlagByTag(flagToWatch);
        if (flag != null && flag.set)
        {
            belt.StopImmediate();
            this.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (flag != null && flag.set)
        {
            belt.beltStopInitiated = true;
            this.gameObject.SetActive(false);
        }
    }
}
