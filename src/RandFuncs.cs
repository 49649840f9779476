/*
 * Random index helpers for weighted and plain draws, on UnityEngine.Random.
 */
public static class RandFuncs
{
    /// <summary>
    /// An index in [0, count).
    /// </summary>
    public static int RndRange(int count)
    {
        return UnityEngine.Random.Range(0, count);
    }

    /// <summary>
    /// An index drawn with probability weights[i] / sum of weights; -1 when no weight is positive.
    /// </summary>
    public static int Sample(float[] weights)
    {
        float sum = 0f;
        for (int i = 0; i < weights.Length; i++)
            if (weights[i] > 0f)
                sum += weights[i];
        if (sum <= 0f)
            return -1;
        float r = UnityEngine.Random.Range(0f, sum);
        int last = -1;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0f)
                continue;
            last = i;
            if (r < weights[i])
                return i;
            r -= weights[i];
        }
        return last;
    }
}
