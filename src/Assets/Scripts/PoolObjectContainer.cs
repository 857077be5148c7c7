/*
 * Holds a queue of inactive instances of one template under a chosen parent. CreateObject
 * instantiates an inactive copy and tags it with a PoolObject pointing back here, which
 * re-enqueues the object when it is disabled. Get takes from the front of the queue and otherwise
 * falls back to a fresh instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PoolObjectContainer : MonoBehaviour
{
    [SerializeField] private GameObject _template;
    [SerializeField] private Transform _parent;
    [SerializeField] private int _count = 1;

    private readonly Queue<GameObject> _poolQueue = new Queue<GameObject>();

    #region MonoBehaviour

    void Awake()
    {
        if (_template != null)
        {
            Init(_template, _parent, _count);
        }
    }

    #endregion

    public void Init(GameObject gameObject, Transform parent = null, int count = 1)
    {
        _parent = parent;
        if (parent == null)
            _parent = transform;
        count = Mathf.Max(count, 1);
        _template = gameObject;

        var first = CreateObject();
        _poolQueue.Enqueue(first);
        _count += count;
        for (int i = 1; i < count; ++i)
        {
            _poolQueue.Enqueue(CreateObject());
        }
    }

    public GameObject Get(bool create)
    {
        if (_poolQueue.Count > 0)
        {
            var gameObject = _poolQueue.Dequeue();
            // An object dequeued while still active is not put back; Get then creates a new one,
            // or returns null when create is false.
            if (!gameObject.activeSelf)
                return gameObject;
        }

        if (create) return CreateObject();
        return null;
    }

    GameObject CreateObject()
    {
        var gameObject = Instantiate(_template, _parent, false);
        gameObject.SetActive(false);

        var poolObject = gameObject.GetComponent<PoolObject>();
        if (poolObject == null)
        {
            poolObject = gameObject.AddComponent<PoolObject>();
        }
        poolObject.Container = this;

        return gameObject;
    }

    public void ReturnToPool(PoolObject poolObject)
    {
        _poolQueue.Enqueue(poolObject.gameObject);
    }

    public void RemoveFromPool(PoolObject poolObject)
    {
        // The loop rotates the queue by re-enqueuing each non-matching object; a match is dequeued
        // and dropped, and the remaining objects stay in rotated order.
        for (int i = 0; i < _poolQueue.Count; ++i)
        {
            var gameObject = _poolQueue.Dequeue();
            if (gameObject.GetComponent<PoolObject>() == poolObject)
            {
                break;
            }
            _poolQueue.Enqueue(gameObject);
        }
    }

    
}
