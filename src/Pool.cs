/*
 * A plain object pool: idle objects wait in a stack, GetObject hands out the last one put back or
 * makes a new one with ObjectGenerator, PutObject takes one back. The Unity pools (UnityPool in
 * the global namespace and in Match3Engine) build on it and add parenting and activation.
 */
using System;
using System.Collections.Generic;

public class Pool<T>
{
    private readonly Stack<T> _objects = new Stack<T>();

    public Pool(Func<T> objectGenerator)
    {
        if (objectGenerator == null)
            throw new ArgumentNullException("objectGenerator");

        ObjectGenerator = objectGenerator;
    }

    public Func<T> ObjectGenerator { get; private set; }

    public bool IsEmpty
    {
        get { return _objects.Count == 0; }
    }

    public virtual T GetObject()
    {
        return _objects.Count > 0 ? _objects.Pop() : CreateObject();
    }

    public virtual void PutObject(T item)
    {
        _objects.Push(item);
    }

    public virtual T CreateObject()
    {
        return ObjectGenerator();
    }

    /// <summary>
    /// The idle objects, for a caller that destroys them before Clear.
    /// </summary>
    public IEnumerable<T> GetObjectReferences()
    {
        return _objects.ToArray();
    }

    /// <summary>
    /// Forgets the idle objects; destroying them is the caller's part.
    /// </summary>
    public virtual void Clear()
    {
        _objects.Clear();
    }
}
