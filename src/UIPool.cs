/*
 * A pool of UI components cloned from a base object. Free items sit inactive under a pool parent
 * in _itemPool. Get takes the last free item, or creates one, moves it under the target when
 * reparenting is needed, activates it and records it as active. The Destroy methods reverse this
 * and call Reset. Because this is a struct, copies share the same lists. A default instance has
 * null lists, which Get and the DestroyAll methods check for.
 */
using System.Collections.Generic;
using UnityEngine;

public struct UIPool<T> where T : Component, IPoolableObject
{
    private readonly List<T> _itemPool;
    private List<T> _activedPool;
    private readonly Transform _poolParent;
    private Transform _baseTransform;

    private readonly T _baseObject;
    /// <summary>
    /// This is false when the supplied holder object is the base parent itself. In that case items
    /// never move between parents, and only their active state changes.
    /// </summary>
    private bool _needChangeParent;

    public UIPool(T baseObject, Transform baseParent, int startSize = 64, GameObject parentGameObjcet = null)
    {
        _baseTransform = baseParent;

        if (parentGameObjcet == null)
        {
            // With no holder supplied, a new holder GameObject is created under UIMainController's
            // poolContainer.
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(UIMainController.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;

        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();
        for(var i = 0; i < startSize; i++)
            Instantiate();

    }

    /// <summary>
    /// When async is true, only the list capacity is reserved and no items are created. Get creates
    /// items on demand later.
    /// </summary>
    public UIPool(T baseObject, Transform baseParent, int startSize, GameObject parentGameObjcet, bool async)
    {
        _baseTransform = baseParent;

        if (parentGameObjcet == null)
        {
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(UIMainController.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;
        
        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();
        
        if (!async)
        {
            for(var i = 0; i < startSize; i++)
                Instantiate();
        }
        
    }
    
    public T Instantiate(bool notAddToPool = false)
    {
        T result = Object.Instantiate(_baseObject);

        result.transform.SetParent(_poolParent);
        result.gameObject.SetActive(false);
        result.transform.localScale = Vector3.one;
        // With notAddToPool true, the new item is kept in neither list. Get relies on this and
        // adds the item to the active list itself.
        if (!notAddToPool) _itemPool.Add(result);
        result.InitPool();
        return result;
    }


    public T Get(bool createWhenNoneLeft = true)
    {
        return Get(_baseTransform, createWhenNoneLeft);
    }
	
    public T Get(Transform cTransform, bool createWhenNoneLeft = true)
    {
        if (_itemPool == null)
        {
            Debug.LogError("Error: pool not created!");
            return null;
        }

        if (_itemPool.Count > 0)
        {
            // Items are taken from the end of the list, so the most recently returned item is
            // reused first and RemoveAt does not shift other entries.
            T result = _itemPool[_itemPool.Count - 1];

            if (_needChangeParent)
            {
                result.gameObject.transform.SetParent(cTransform);
            }

            result.gameObject.SetActive(true);

            _itemPool.RemoveAt(_itemPool.Count - 1);

            _activedPool.Add(result);

            result.gameObject.transform.localScale = Vector3.one;
            Vector3 pos = result.gameObject.transform.localPosition;
            // Only the local z is reset to 0. The x and y keep whatever values they had.
            pos.z = 0;
            result.gameObject.transform.localPosition = pos;

            return result;
        }
        else
        {
            // When the pool is empty and creation is disallowed, the caller gets null.
            if (!createWhenNoneLeft) return null;
            T result = Instantiate(true);

            _activedPool.Add(result);
			
            if (_needChangeParent)
            {
                result.gameObject.transform.SetParent(cTransform);
            }

            result.gameObject.SetActive(true);
            result.gameObject.transform.localScale = Vector3.one;
            Vector3 pos = result.gameObject.transform.localPosition;
            pos.z = 0;
            result.gameObject.transform.localPosition = pos;

            return result;
        }
    }

    public void Destroy(T item)
    {
        if (item == null) return;
        if (_needChangeParent)
        {
            item.transform.SetParent(_poolParent);
            item.transform.localScale = Vector3.one;
        }
        
        item.gameObject.SetActive(false);
        _itemPool.Add(item);
        _activedPool.Remove(item);
        // Reset runs after the item is deactivated and back in the free list.
        item.Reset();
    }

    public void DestroyAll(Transform cTransform)
    {
        if (_itemPool == null || _activedPool == null) return;
		
        // The loop walks backwards so that RemoveAt(i) does not shift entries that have not been
        // visited yet.
        for (int i = _activedPool.Count - 1; i >= 0; i--)
        {
            T item = _activedPool[i];
			
            // Only the active item whose own GameObject is cTransform's is returned.
            // DestroyAllFrom instead matches items by their parent.
            if (item.gameObject.GetInstanceID() != cTransform.gameObject.GetInstanceID()) continue;

            if (_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }
            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }
	
    public void DestroyAllFrom(Transform cTransform)
    {
        if (_itemPool == null || _activedPool == null) return;

        int cId = cTransform.gameObject.GetInstanceID();
		
        for (int i = _activedPool.Count - 1; i >= 0; i--)
        {
            T item = _activedPool[i];

            // Only direct children of cTransform match. Deeper descendants stay active.
            if (item.gameObject.transform.parent.GetInstanceID() != cId) continue;

            if (_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }
            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }

    public void DestroyAll()
    {
        if (_itemPool == null || _activedPool == null) return;

		
        for (int i = _activedPool.Count - 1; i >= 0; i--)
        {
            T item = _activedPool[i];

            if (_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }
            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }
	

    public List<T> GetActived()
    {
        // On a default struct this creates the list in this copy only.
        if (_activedPool == null) _activedPool = new List<T>();
        return _activedPool;
    }
}
