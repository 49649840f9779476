// Stand-in for UnityEngine's Random (Unity engine, not served by any registry): seeded pseudo-random numbers with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        // A fixed starting seed, so that runs repeat exactly (time is virtual as well); Player.Reset starts it again.
        private static System.Random _generator = new System.Random(0);

        internal static void Reset()
        {
            _generator = new System.Random(0);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return _generator.Next(0, 0x1000001) / (float)0x1000000; }
        }

        /// <summary>A float between min and max, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>
        /// An int in [min, max): the maximum is excluded; equal bounds give min; when min is
        /// greater than max the result lies in (max, min].
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return _generator.Next(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive) return minInclusive;
            return (int)(maxExclusive + 1L + _generator.NextInt64((long)minInclusive - maxExclusive));
        }
    }
}
