/*
 * Serializable list of weighted items with a weight cache that is built on the first draw;
 * weighted draws get their index from RandFuncs.Sample over that cache.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeightedCollection<T> where T : IWeightObject
{
    [SerializeField]
    List<T> _collection = new List<T>();
    /// <summary>
    /// Not serialized, so it is rebuilt after loading. It is rebuilt only while it is null or
    /// empty, so later changes to the list are not reflected in it.
    /// </summary>
    [System.NonSerialized]
    float[] _weights;

    public List<T> Collection { get { return _collection; } protected set { _collection = value; } }

    void Init()
    {
        _weights = new float[Collection.Count];

        for (int i = 0; i < Collection.Count; i++)
        {
            _weights[i] = Collection[i].Weight;
        }
    }

    public T GetRandomWeightedItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return Collection[RandFuncs.Sample(_weights)];
    }


    public T GetRandomWeightedItem(out int randIndex)
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }

        randIndex = RandFuncs.Sample(_weights);

        return Collection[randIndex];
    }



    /// <summary>
    /// Ignores the weights and picks an index with RandFuncs.RndRange over the item count, although
    /// it still builds the weight cache.
    /// </summary>
    public T GetRandomItem()
    {

        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return Collection[RandFuncs.RndRange(Collection.Count)];
    }

}
