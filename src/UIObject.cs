/*
 * Base class for pooled UI views bound once to a data origin. Setting Origin a second time throws
 * until Reset clears it, and subclasses react to binding by overriding OnOriginSet.
 */
using System;
using UnityEngine;

public class UIObject<T> : MonoBehaviour, IPoolableObject
{
    private T _origin;

    public T Origin
    {
        get => _origin;
        set
        {
            if (_origin != null)
            {
                throw new ArgumentException("origin is already set");
            }

            _origin = value;
            
            OnOriginSet();
        }
    }

    public void InitPool() { }

    public void Reset()
    {
        _origin = default;
    }

    protected virtual void OnOriginSet() { }
}
