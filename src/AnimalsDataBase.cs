/*
 * Holds the inspector-filled animal entries and the shared spawn delay range;
 * MinMaxValue.GetRandom returns a float from Random.Range between min and max.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimalsDataBase", menuName = "Scriptable Objects/Animals/AnimalsDataBase")]
public class AnimalsDataBase : ScriptableObject
{
    #region FillFromInspector

    public AnimalData[] animals;
    public MinMaxValue delay;

    #endregion
}

[System.Serializable]
public struct MinMaxValue
{
    public float min;
    public float max;

    public MinMaxValue(float minValue, float maxValue)
    {
        min = minValue;
        max = maxValue;
    }

    public float GetRandom()
    {
        return Random.Range(min, max);
    }
}
