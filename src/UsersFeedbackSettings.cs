/*
 * Picks a seed level inside an inclusive level range and shows feedback on the seed level and on
 * every range-width levels after it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UsersFeedbackSettings", menuName = "Scriptable Objects/UsersFeedbackSettings")]
public class UsersFeedbackSettings : ScriptableObject
{
    [SerializeField]
    int _minLevelSeed;
    [SerializeField]
    int _maxLevelSeed;
    [SerializeField]
    int _minDelayInSeconds;

    public int MinDelayInSeconds { get { return _minDelayInSeconds; } }

    public int GetRandomSeed(int seed)
    {
        if (seed < _minLevelSeed || seed > _maxLevelSeed)
        {
            // Random.Range excludes its int maximum, so the +1 makes the range inclusive.
            return Random.Range(_minLevelSeed, _maxLevelSeed + 1);
        }
        return seed;
    }

    public bool ShouldDisplay(int level, int seed)
    {
        if (level < seed) return false;
        int interval = _maxLevelSeed - _minLevelSeed + 1;
        // With range 5..9 the interval is 5, so seed 7 shows on levels 7, 12, 17.
        return (level - seed) % interval == 0;
    }
}
