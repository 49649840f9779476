/*
 * A singleton that hosts object pools. GetInstance returns the existing instance or creates one.
 * InitPool makes a child GameObject named after the pool under the manager and builds a UnityPool
 * from the generator, that child's transform and the active flag.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class PoolManager : MonoSingleton<PoolManager>
{
    public static PoolManager GetInstance()
    {
        if (HasInstance)
        {
            return Instance;
        }

        return CreateInstance(false);
    }

    protected override void Init()
    {
        base.Init();
    }

    private void InitPool<T>(string poolName, Func<string, T> objGenerator, out UnityPool<T> targetPool, bool activePool) where T : Object, IUnityPoolable
    {
        GameObject go = new GameObject(poolName);
        go.transform.SetParent(transform);
        targetPool = new UnityPool<T>(objGenerator, go.transform, activePool);
    }

    public void Precache()
    {
    }
}
