/*
 * Persisted progress for one daily challenge: the current level index, state, end time, whether a
 * level was started, and fail and reset counters. Each is stored under a short key. The state is
 * written as its integer code.
 */
namespace Assets.Scripts.Core
{
    using GameDevWare.Serialization;

    [TypeSerializer(typeof(DailyChallengeHistoryItemSerializer))]    
    public class DailyChallengeHistoryItem
    {        
        public DailyChallengeHistoryItem()
        {
        }

        /// <summary>
        /// FailsCount and ResetsCount start at zero; DailyChallenge increments and clears them
        /// directly.
        /// </summary>
        public DailyChallengeHistoryItem(string id, int m3Index, DailyChallengeState state, int endTime, bool m3LevelStarted = false)
        {
            Id = id;
            M3Index = m3Index;
            CurrentState = state;
            EndTime = endTime;
            Match3LevelStarted = m3LevelStarted;
        }

        [ExtendedDataMember("id")]
        public string Id { get; private set; }

        [ExtendedDataMember("m3Index")]
        public int M3Index { get; set; }

        /// <summary>
        /// Stored as an int under "state" rather than as an enum name.
        /// </summary>
        [ExtendedDataMember("state", typeof(int))]
        public DailyChallengeState CurrentState { get; set; }

        [ExtendedDataMember("endtime")]
        public int EndTime { get; set; }

        [ExtendedDataMember("m3st")]
        public bool Match3LevelStarted { get; set; }

        [ExtendedDataMember("fails")]
        public int FailsCount { get; set; }

        [ExtendedDataMember("res")]
        public int ResetsCount { get; set; }

        public int CurrentStateCode
        {
            get { return (int)CurrentState; }
        }

        /// <summary>
        /// Leaves Id, FailsCount and ResetsCount untouched. A call that omits m3LevelStarted resets
        /// that flag to false.
        /// </summary>
        public void Update(int m3I, DailyChallengeState state, int endTime, bool m3LevelStarted = false)
        {
            M3Index = m3I;
            CurrentState = state;
            EndTime = endTime;
            Match3LevelStarted = m3LevelStarted;
        }
    }
}
