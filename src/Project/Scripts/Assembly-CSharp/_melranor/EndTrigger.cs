/*
 * Abstract trigger base. By default, activating does nothing and it never reports activation.
 */
using UnityEngine;

public abstract class EndTrigger : MonoBehaviour
{
    public virtual void Activate()
	{

	}

    public virtual bool HasActivated()
	{
        return false;
	}

}
