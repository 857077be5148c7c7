/*
 * When the inherited flag watch is spent, this optionally disables camera following and moves the
 * main camera to this object's position. It uses the object's local Euler rotation when
 * rotateCamera is set and a zero rotation otherwise, then deactivates so it fires once.
 */
using UnityEngine;

public class StoryTriggerCamera : BaseFlagWatcher
{
    public bool lerpCamera = false;
    public bool rotateCamera = false;
    public float lerpCameraTime = 0f;
    public bool disableFollowScript = true;

    private bool goodtogo = false;

    private Vector3 rotateTo;

    void Start ()
    {
        base.Start();
	}
	

	void Update ()
    {
        base.Update();
        if(spent)
        {
            if(disableFollowScript)
            {
                StoryController.controller.disableFollow();
            }
            if(rotateCamera)
            {
                rotateTo = this.transform.localRotation.eulerAngles;
            }
            else
            {
                rotateTo = Vector3.zero;
            }
            StoryController.controller.LerpMainCamera(this.transform.position, lerpCamera, lerpCameraTime, rotateCamera, rotateTo);
            this.gameObject.SetActive(false);
        }
	}
}
