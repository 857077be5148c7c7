/*
 * Once the inherited spent state is true or ActivateRotation is called, eases the target's X and Z
 * Euler angles to zero with SmoothStep, each over its own duration, while keeping Y. It disables
 * itself when both angles reach zero.
 */
using UnityEngine;

public class RotateCorrectlyOnFlagSet : BaseFlagWatcher
{
	public Transform target;
	
	private float startingXRotation;
	private float startingZRotation;
	private float timer;
	
	public float XLerpTime;
	public float ZLerpTime;
	
	private bool XFinished;
	private bool ZFinished;
	
	private bool activateLock;
	
	void Start ()
	{
		base.Start();
		if(target == null)
		{
			target = this.transform;
		}
		startingXRotation = target.rotation.eulerAngles.x;
		// eulerAngles run from 0 to 360; mapping them to -180 to 180 makes the rotation take the
		// short way, so 350 becomes -10.
		if(startingXRotation > 180)
		{
			startingXRotation -= 360;
		}
		startingZRotation = target.rotation.eulerAngles.z;
		if(startingZRotation > 180)
		{
			startingZRotation -= 360;
		}
	}
	
	void Update ()
	{
		base.Update();
		if(spent || activateLock)
		{
			Vector3 newRotation = target.rotation.eulerAngles;
			
			if(!XFinished)
			{
				// The clamp holds t at 1 once the timer reaches XLerpTime, so SmoothStep returns
				// exactly 0 and the axis finishes.
				newRotation.x = Mathf.SmoothStep(startingXRotation,0,Mathf.Clamp(timer / XLerpTime,0,1));
			}
			if(newRotation.x == 0)
			{
				XFinished = true;
			}
			
			
			if(!ZFinished)
			{
				newRotation.z = Mathf.SmoothStep(startingZRotation,0,Mathf.Clamp(timer / ZLerpTime,0,1));
			}
			
			if(newRotation.z == 0)
			{
				ZFinished = true;
			}
			
			target.rotation = Quaternion.Euler(newRotation);
			// The component disables itself only when both axes read zero in the same frame.
			if(newRotation.x == 0 && newRotation.z == 0)
			{
				this.enabled = false;
			}
			timer += Time.deltaTime;
		}
	}
	
	public void ActivateRotation()
	{
		activateLock = true;
	}
}
