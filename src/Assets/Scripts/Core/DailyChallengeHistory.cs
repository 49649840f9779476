/*
 * Stores saved progress for daily challenges, keyed by challenge id, along with two integer
 * counters for first-time-experience steps. At runtime the items live in a dictionary. On disk
 * they are a plain list under "DailyChallenges". OnSerialize copies the dictionary values into
 * that list before writing, and OnDeserialize rebuilds the dictionary from the list after reading.
 * FUEPlantStep is treated as a bit set: AddFUEPlantFlag ORs bits in and CheckFUEPlantFlags tests
 * them.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Core
{
    using GameDevWare.Serialization;

    [TypeSerializer(typeof(DCHistorySerializer))]
    public class DailyChallengeHistory
    {        
		/// <summary>
		/// Runtime index of history records by Id; the serialized list is only a transfer copy of
		/// this.
		/// </summary>
		private Dictionary<string, DailyChallengeHistoryItem> _items = new Dictionary<string, DailyChallengeHistoryItem>();
        
        public DailyChallengeHistory()
        {
        }

        [ExtendedDataMember("DCFueStep")]
        public int FUEStep { get; set; }

        [ExtendedDataMember("FUEP")]
        public int FUEPlantStep { get; set; }

        [ExtendedDataMember("DailyChallenges")]
        private List<DailyChallengeHistoryItem> ItemsSerializationContainer { get; set; }

        /// <summary>
        /// Passes only when every bit of required is set in FUEPlantStep and every bit of absent is
        /// clear. Example: step 0101, required 0001 passes; absent 0010 gives ~0101 &amp; 0010 =
        /// 0010, which equals absent, so it passes; absent 0100 gives 0, so it fails.
        /// </summary>
        public bool CheckFUEPlantFlags(
            DailyChallengeSystem.FUEsPlantStep required = DailyChallengeSystem.FUEsPlantStep.None, 
            DailyChallengeSystem.FUEsPlantStep absent = DailyChallengeSystem.FUEsPlantStep.None)
        {
            DailyChallengeSystem.FUEsPlantStep step = (DailyChallengeSystem.FUEsPlantStep)FUEPlantStep;            

            // Check required
            if ((step & required) != required)
            {
                return false;
            }

            // Check absent
            int absentBitsShouldBe = ~(int)step & (int)absent;
            if (absentBitsShouldBe != (int)absent)
                return false;

            return true;
        }

        public void AddFUEPlantFlag(DailyChallengeSystem.FUEsPlantStep add)
        {
            DailyChallengeSystem.FUEsPlantStep step = (DailyChallengeSystem.FUEsPlantStep)FUEPlantStep;

            // Bits are only ever added here; nothing in this class clears one.
            FUEPlantStep = (int)step | (int)add;
        }

        /// <summary>
        /// Upsert by id: an existing record is updated in place, keeping its FailsCount and
        /// ResetsCount, while a new one starts with both counters at zero.
        /// </summary>
        public void UpdateDailyChallengeHistoryItem(string id, int m3Index, DailyChallengeState state, int endTime, bool m3Started)
        {
            DailyChallengeHistoryItem item;
            if (_items.TryGetValue(id, out item))
            {
                item.Update(m3Index, state, endTime, m3Started);
            }
            else
            {
                _items.Add(id, new DailyChallengeHistoryItem(id, m3Index, state, endTime, m3Started));
            }
        }

        /// <summary>
        /// Despite the name, an existing record is overwritten through the upsert. The int is cast
        /// to the enum without any range check.
        /// </summary>
        public void AddDailyChallengehistoryItem(string id, int m3Index, int stateCode, int endTime, bool m3Started = false)
        {
            this.UpdateDailyChallengeHistoryItem(id, m3Index, (DailyChallengeState)stateCode, endTime, m3Started);
        }

        public IEnumerable<DailyChallengeHistoryItem> GetItems()
        {
            // Returns the live dictionary view, so adding or removing items while enumerating it
            // throws.
            return _items.Values;
        }

        public DailyChallengeHistoryItem GetItemById(string id)
        {
            if (_items.ContainsKey(id))
            {
                return _items[id];
            }

            // Missing ids give null; callers such as DailyChallenge treat null as "no progress
            // yet".
            return null;
        }

        public void RemoveById(string id)
        {
            // Removing an unknown id is a no-op.
            _items.Remove(id);
        }

        public void OnDeserialize()
        {
            if (ItemsSerializationContainer == null)
            {
                return;
            }

            // A duplicate or null Id in the loaded list makes Add throw. Calling this twice
            // without clearing _items hits the same duplicate case.
            foreach (var item in ItemsSerializationContainer)
            {
                _items.Add(item.Id, item);
            }
        }

        public void OnSerialize()
        {
            if (this.ItemsSerializationContainer == null)
            {
                this.ItemsSerializationContainer = new List<DailyChallengeHistoryItem>();
            }

            // Clearing first keeps a reused list from carrying stale entries from an earlier save.
            this.ItemsSerializationContainer.Clear();
            this.ItemsSerializationContainer.AddRange(_items.Values);
        }        
    }
}
