/*
 * Checks an int flag value against enum masks: true only if every required bit is set and every
 * absent bit is clear.
 */
using System;

public class FueUtils 
{
    public static bool CheckFUEFlags<T>(int val, T required, T absent) where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        var @enum = (T)(object)val;
        var requiredMask = Convert.ToInt32(required);
        var valueMask = Convert.ToInt32(@enum);
        var absentMask = Convert.ToInt32(absent);

        // E.g. val 5, required 1, absent 2: 5&1 is 1 and ~5&2 is 2, so true.
        if ((valueMask & requiredMask) != requiredMask || (~valueMask & absentMask) != absentMask)
        {
            return false;
        }
        return true;
    }
}
