/*
 * Keeps one PoolObjectContainer per template, keyed by the template's instance ID and attached to
 * this GameObject, and spreads warm-up instantiation over time. initializePoolList holds pending
 * counts per prefab. ClearInitializePool runs once in Awake and then from Update each time more
 * than 0.1 seconds have built up, creating one object per entry per run. AddPreloadObject queues
 * more warm-up work, and Get hands out a pooled instance, building the container on first request.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class PoolManager : UbhSingletonMonoBehavior<PoolManager>
{
    [SerializeField] private List<InitializePool> initializePoolList;

    private readonly System.Collections.Generic.Dictionary<int, PoolObjectContainer> _poolDictionary
        = new System.Collections.Generic.Dictionary<int, PoolObjectContainer>();

    [System.Serializable]
    class InitializePool
    {
        public GameObject prefab;
        public int initialPoolNum;
        public InitializePool(GameObject pre, int count)
        {
            prefab = pre;
            initialPoolNum = count;
        }
    }


    //少しずつ生成
    private float lazyLoadTimer = 0f;
    private float lazyLoadTime = 0.1f;

    List<InitializePool> clearlist = new List<InitializePool>();



    public Transform _parent;

    #region MonoBehaviour

    void Awake()
    {
        base.Awake();
        ClearInitializePool();
    }

   
    /// <summary>
    /// A template already in the pending list grows by count/5 rounded up (12 adds 3) in either
    /// branch; for a new entry, the full count is used when no container exists yet and count/5
    /// rounded up when one does.
    /// </summary>
    public void AddPreloadObject(GameObject template, int count)
    {
        if (!_poolDictionary.TryGetValue(template.GetInstanceID(), out _))
        {
            var tuika = false;
            for (int i = 0; i < initializePoolList.Count; i++)
			{
				if(initializePoolList[i].prefab == template)
				{
                    tuika = true;
                    initializePoolList[i].initialPoolNum += Mathf.CeilToInt(count / 5f);
                }
			}
            if(!tuika)
                initializePoolList.Add(new InitializePool(template, count));

        }
        else
        {
            var tuika = false;
            for (int i = 0; i < initializePoolList.Count; i++)
            {
                if (initializePoolList[i].prefab == template)
                {
                    tuika = true;
                    initializePoolList[i].initialPoolNum += Mathf.CeilToInt(count / 5f);
                }
            }
            if (!tuika)

                initializePoolList.Add(new InitializePool(template, Mathf.CeilToInt(count / 5f)));
        }
    }

   /// <summary>
   /// Each run adds one instance per entry through Init with a count of 1, and every entry's count
   /// drops by one, so an entry at 3 is served over three runs and then removed.
   /// </summary>
   void ClearInitializePool()
    {
        for (int i = 0; i < initializePoolList.Count; i++)
        {
            if(initializePoolList[i].prefab != null)
            {
                if (initializePoolList[i].initialPoolNum > 0)
                {
                    if (!_poolDictionary.TryGetValue(initializePoolList[i].prefab.GetInstanceID(), out var container))
                    {
                        container = gameObject.AddComponent<PoolObjectContainer>();

                        if (_parent == null)
                            container.Init(initializePoolList[i].prefab, transform, 1);
                        else
                            container.Init(initializePoolList[i].prefab, _parent, 1);

                        _poolDictionary.Add(initializePoolList[i].prefab.GetInstanceID(), container);


                    }
                    else
                    {
                        // When _parent is null, Init falls back to the container's own transform,
                        // which is this manager's transform because the container was added to
                        // this GameObject.
                        container.Init(initializePoolList[i].prefab, _parent, 1);
                    }

                }
            }
            initializePoolList[i].initialPoolNum -= 1;
            if (initializePoolList[i].initialPoolNum <= 0)
            {
                clearlist.Add(initializePoolList[i]);
            }
        }
        for (int j = 0; j < clearlist.Count; j++)
		{
            initializePoolList.Remove(clearlist[j]);
		}
        clearlist.Clear();
    }

    /// <summary>
    /// Init already instantiates and queues one object, so the first Get for a new template returns
    /// that object instead of creating another.
    /// </summary>
    public GameObject Get(GameObject template, bool create = true)
    {
        if (!_poolDictionary.TryGetValue(template.GetInstanceID(), out var container))
        {
            container = gameObject.AddComponent<PoolObjectContainer>();
            container.Init(template, _parent == null ? transform : _parent);
            _poolDictionary.Add(template.GetInstanceID(), container);
        }

        return container.Get(create);
    }

    public T Get<T>(T template, bool create = true) where T : Component
    {
        var gameObject = Get(template.gameObject);
        return gameObject.GetComponent<T>();
    }
    
    void Update()
    {
        if (initializePoolList.Count > 0)
        {
            lazyLoadTimer += Time.deltaTime;

            // The timer is reset to zero rather than reduced by the interval, so at most one run
            // happens per frame however long the frame took.
            if (lazyLoadTimer > lazyLoadTime)
            {
                ClearInitializePool();
                lazyLoadTimer = 0;
            }
        }
    }

    #endregion
}
