// Stand-in for the devtodev SDK's LocationEventParams (DevToDev): part of a plain stand-in of an analytics service; holds the values set.
using System.Collections.Generic;

namespace DevToDev
{
    public class LocationEventParams
    {
        private bool _successfulCompletion;
        private long _duration;
        private Dictionary<string, int> _earned;
        private Dictionary<string, int> _spent;

        public void SetSuccessfulCompletion(bool isSuccessful)
        {
            _successfulCompletion = isSuccessful;
        }

        public void SetDuration(long duration)
        {
            _duration = duration;
        }

        public void SetEarned(Dictionary<string, int> earned)
        {
            _earned = earned;
        }

        public void SetSpent(Dictionary<string, int> spent)
        {
            _spent = spent;
        }
    }
}
