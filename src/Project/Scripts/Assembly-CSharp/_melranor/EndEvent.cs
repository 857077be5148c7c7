/*
 * Base class for end-of-level events. By default an event is never triggered or resolved, and
 * triggering it does nothing.
 */
using UnityEngine;

public class EndEvent : MonoBehaviour {


	public virtual bool EventResolved()
	{
		return false;
	}

	public virtual void TriggerEvent()
    {
        
    }

	public virtual bool EventTriggered()
	{
		return false;
	}

}
