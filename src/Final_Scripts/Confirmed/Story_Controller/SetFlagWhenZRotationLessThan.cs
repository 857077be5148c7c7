/*
 * Sets a story flag once this object's z rotation falls below rotationValue, optionally
 * deactivating the object at that point.
 */
using UnityEngine;

public class SetFlagWhenZRotationLessThan : MonoBehaviour {

    Transform transformcache;
    public string flagToSetString;
    StoryFlag flagToSet;
    public float rotationValue;
    public bool disableAfterAngleMet;
    

	// Use this for initialization
	void Start () {
        transformcache = transform;
        flagToSet = StoryController.controller.findFlagByTag(flagToSetString);
	}
	
	// Update is called once per frame
	void Update () {
        // eulerAngles.z reads 0 to 360, so a tilt of -10 shows as 350 and fails a threshold of 30.
        if (transformcache.rotation.eulerAngles.z < rotationValue)
        {
            flagToSet.set = true;
            if (disableAfterAngleMet)
            {
                gameObject.SetActive(false);
            }
        }
	}
}
