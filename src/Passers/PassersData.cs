/*
 * Asset describing one kind of passing character. It holds where the character walks and spawns,
 * its own weight when a PassersDataBase picks among characters, its delay ranges, and weighted
 * lists of idle actions and spawn points to draw from.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Passers
{

    [CreateAssetMenu(fileName = "PasserData", menuName = "Scriptable Objects/Passers/PasserData")]
    public class PassersData : ScriptableObject, IWeightObject
    {
        public string characterName;
        public WaypointsZone zoneOfPoints;
        public int spamPointIndex;
        public float weight = 1;
        public List<MinMaxValue> delays;

        public LogicWeightedCollection logicCollection = new LogicWeightedCollection ();
        public SpawnWeightedCollection spawnCollection = new SpawnWeightedCollection ();


        public float Weight {
            get {
                return weight;
            }
        }

        /// <summary>
        /// Call this before GetRandomAction, which has no action to return when the list is empty.
        /// </summary>
        public bool CanGetRandomAction()
        {
            return logicCollection.Collection.Count != 0;
        }

        public IdleActionData GetRandomAction()
        {
            return logicCollection.GetRandomWeightedItem ();
        }

        public SpawnData GetRandomSpawnPosition()
        {
            return spawnCollection.GetRandomWeightedItem ();
        }

        /// <summary>
        /// The out index tells the caller which entry in spawnCollection was chosen.
        /// </summary>
        public SpawnData GetRandomSpawnPosition(out int index)
        {
            return spawnCollection.GetRandomWeightedItem (out index);
        }

        [System.Serializable]
        public struct IdleActionData : IWeightObject
        {
            public string name;
            public float weight;
            public float Weight { get { return weight; } }


        }

        [System.Serializable]
        public struct SpawnData : IWeightObject
        {
            public string name;
            public float weight;
            public float Weight { get { return weight; } }


        }



        /// <summary>
        /// These concrete subclasses give the fields a closed, non-generic type that Unity can
        /// serialize.
        /// </summary>
        [System.Serializable]
        public class LogicWeightedCollection : WeightedCollection<IdleActionData>
        {

        }


        [System.Serializable]
        public class SpawnWeightedCollection : WeightedCollection<SpawnData>
        {

        }
    }
}
