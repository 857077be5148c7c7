/*
 * Links a pooled instance to its container: disabling it re-queues it there, and destroying it
 * removes it from the queue.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public PoolObjectContainer Container;
    #region MonoBehaviour

    void OnDisable()
    {
        if (Container != null)
        {
            Container.ReturnToPool(this);
        }
    }

    void OnDestroy()
    {
        if (Container != null)
        {
            Container.RemoveFromPool(this);
        }
    }

    #endregion
}
