/*
 * Holds the shared delay range and the weighted list of passer assets, from which one asset is
 * drawn along with its index.
 */
using UnityEngine;

namespace Passers
{

    [System.Serializable]
    public struct MinMaxValue {
        public float min;
        public float max;

        public MinMaxValue(float minValue, float maxValue) {
            min = minValue;
            max = maxValue;
        }

        public float GetRandom() {
            // Uses the float overload of Random.Range, so either bound can be returned.
            return Random.Range(min, max);
        }
    }

    [CreateAssetMenu(fileName = "PasserDataBase", menuName = "Scriptable Objects/Passers/PasserDataBase")]
public class PassersDataBase : ScriptableObject {

     public MinMaxValue delay;

		public PassersDataWeightedCollection data = new PassersDataWeightedCollection();



    public PassersData GetRandomPasserData(out int randIndex)
    {
        return data.GetRandomWeightedItem (out randIndex);
    }

    [System.Serializable]
    public class PassersDataWeightedCollection : WeightedCollection<PassersData>
    {

    }
}
}
