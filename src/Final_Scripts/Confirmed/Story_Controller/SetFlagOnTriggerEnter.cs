/*
 * Keeps a story flag true while a collider with the given tag is inside this trigger, and clears
 * it on exit, even if another tagged collider is still inside.
 */
using UnityEngine;

public class SetFlagOnTriggerEnter : MonoBehaviour {

    public string tagToCheck;
    public string flagToCheck;
    private StoryFlag flag;

	// Use this for initialization
	void Start () {
        flag = StoryController.controller.findFlagByTag(flagToCheck);
	}
	
	void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag(tagToCheck))
        {
            flag.set=true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag(tagToCheck))
        {
            flag.set=false;
        }
    }
}
