/*
 * Maps challenge type strings from the server to DailyChallengeType values.
 */
using System.Collections.Generic;

public static class DailyChallengeExtensions
{
    private static Dictionary<string, DailyChallengeType> _currencyTypes = new Dictionary<string, DailyChallengeType>
    {
        {"row", DailyChallengeType.Row},
        {"normal", DailyChallengeType.Normal},
        {"loss", DailyChallengeType.ToFirstLoss}
    };
    
    public static DailyChallengeType GetCurrencyType(this string typeString)
    {
        // Input is lowercased first, so "ROW" gives Row, and an unknown string gives Unknown.
        if (!_currencyTypes.TryGetValue(typeString.ToLower(), out var type))
        {
            type = DailyChallengeType.Unknown;
        }

        return type;
    }
}
