/*
 * Keeps one pool of reusable Unity objects per prefab name, and each pool parks its objects under
 * its own "[Pool]name" child of the given parent. Objects come from the generator on demand and
 * are named after their prefab, so PutObject can route them back by name. Each one also gets a
 * DespawnAction that returns it to the pool. With activePool set, the pool parent stays active and
 * each object is deactivated while pooled; otherwise the whole parent is disabled and objects keep
 * their own active state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic pool for GameObjects
/// </summary>
public class UnityPool<T> where T : UnityEngine.Object, IUnityPoolable
{
    readonly Dictionary<string, Pool<T>> _objectPools;
    readonly Func<string, T> _objectGenerator;
    readonly Dictionary<string, Transform> _objParents;
    readonly Transform _poolParent;
    readonly bool _active;


    /// <summary>
    /// Throws on a null generator; parent must also be non-null because it is activated or
    /// deactivated here.
    /// </summary>
    public UnityPool(Func<string, T> objGenerator, Transform parent, bool activePool = false)
    {
        if (objGenerator == null)
            throw new ArgumentNullException();

        _objectPools = new Dictionary<string, Pool<T>>();
        _objParents = new Dictionary<string, Transform>();
        _objectGenerator = objGenerator;
        _poolParent = parent;
        _active = activePool;

        _poolParent.gameObject.SetActive(_active);
    }

    public void Precache(string prefabName, int count)
    {
        if (!_objectPools.ContainsKey(prefabName))
        {
            CreateNewPool(prefabName);
        }

        for (int i = 0; i < count; i++)
        {
            _objectPools[prefabName].PutObject(CreateNewObject(prefabName));
        }
    }

    public T GetObject(string prefabName)
    {
        if (!_objectPools.ContainsKey(prefabName))
        {
            CreateNewPool(prefabName);
        }

        // An empty pool is not an error: a fresh object is generated instead.
        T obj = _objectPools[prefabName].IsEmpty
            ? CreateNewObject(prefabName)
            : _objectPools[prefabName].GetObject();

        if (_active)
            obj.gameObject.SetActive(true);

        // OnPoolExit runs after any reactivation, so the object is already active when it is
        // notified.
        obj.OnPoolExit();

        return obj;
    }

    public void PutObject(T item)
    {
        // Items are keyed by their GameObject name, so renaming an object after GetObject sends it
        // to a different pool, created on demand.
        if (!_objectPools.ContainsKey(item.gameObject.name))
        {
            CreateNewPool(item.gameObject.name);
        }

        if (_active)
            item.gameObject.SetActive(false);

        item.gameObject.transform.SetParent(_objParents[item.gameObject.name]);
        _objectPools[item.gameObject.name].PutObject(item);
        item.OnPoolEnter();
    }

    T CreateNewObject(string prefabName)
    {
        // The pool's generator calls the constructor's generator with the prefab name captured in
        // CreateNewPool.
        T obj = _objectPools[prefabName].ObjectGenerator();
        obj.gameObject.name = prefabName;
        if (_active)
            obj.gameObject.SetActive(false);
        obj.gameObject.transform.SetParent(_objParents[prefabName]);
        obj.DespawnAction = () => PutObject(obj);
        return obj;
    }

    void CreateNewPool(string prefabName)
    {
        _objectPools.Add(prefabName, new Pool<T>(() => _objectGenerator(prefabName)));
        Transform t = new GameObject("[Pool]" + prefabName).transform;
        t.SetParent(_poolParent);
        _objParents.Add(prefabName, t);
    }

    void Clear()
    {
        foreach (var key in _objectPools.Keys)
        {
            foreach (var obj in _objectPools[key].GetObjectReferences())
            {
                UnityEngine.Object.Destroy(obj);
            }

            _objectPools[key].Clear();
        }
        _objectPools.Clear();

        foreach (var trans in _objParents.Values)
        {
            UnityEngine.Object.Destroy(trans.gameObject);
        }
        _objParents.Clear();
    }
}
