/*
 * Decides whether a player who has bought before belongs to an offer segment, using three
 * configured ranges read from JSON. The ranges cover days since the last purchase, the last
 * deposit value and the largest deposit value, all taken from the stored IAPHistory.
 */
using Assets.Scripts.Core;

public class DepositorSegment : OfferSegment
{
    public override bool IsDepositor => true;
    public int LastDepositTimeMin { get; set; }
    public int LastDepositTimeMax { get; set; }
    public float LastDepositValueMin { get; set; }
    public float LastDepositValueMax { get; set; }
    public float MaxDepositValueMin { get; set; }
    public float MaxDepositValueMax { get; set; }

    /// <summary>
    /// Checks stop at the first failure, so the deposit checks only run for players that IAPHistory
    /// reports as depositors.
    /// </summary>
    public override bool IsActive()
    {
        if (!IAPHistory.IsDepositor())
            return false;
        if(!CheckLastDepositTime())
            return false;
        if (!CheckLastDepositValue())
            return false;
        if (!CheckMaxDepositValue())
            return false;

        return true;
    }

    /// <summary>
    /// Base fields such as Id are read first, then the six range bounds from their short keys.
    /// </summary>
    public override void InitByJSON(SimpleJSON.JSONNode json)
    {
        base.InitByJSON(json);
        LastDepositTimeMin = json["ldtmin"].AsInt;
        LastDepositTimeMax = json["ldtmax"].AsInt;
        LastDepositValueMin = json["ldvmin"].AsFloat;
        LastDepositValueMax = json["ldvmax"].AsFloat;
        MaxDepositValueMin = json["mdvmin"].AsFloat;
        MaxDepositValueMax = json["mdvmax"].AsFloat;
    }
    
    private bool CheckLastDepositTime()
    {
        var playerLastDepositTime = IAPHistory.GetDaysWithoutPurchase();
        // Both bounds are inclusive: with min 3 and max 7, days 3 through 7 match.
        return playerLastDepositTime >= LastDepositTimeMin && playerLastDepositTime <= LastDepositTimeMax;
    }

    private bool CheckLastDepositValue()
    {
        var playerLastDepositValue = IAPHistory.LastDepositValue;
        // A recorded value of 0 is treated as 0.99, so such a player matches a band like min 0.99,
        // max 5. The upper bound is exclusive, so a value equal to the max fails.
        if(playerLastDepositValue == 0)
            playerLastDepositValue = 0.99f;
        return playerLastDepositValue >= LastDepositValueMin && playerLastDepositValue < LastDepositValueMax;
    }

    private bool CheckMaxDepositValue()
    {
        var playerMaxDepositValue = IAPHistory.MaxDepositValue;
        // Same rule as the last-deposit check: 0 becomes 0.99 and the range is [min, max).
        if(playerMaxDepositValue == 0)
            playerMaxDepositValue = 0.99f;
        return playerMaxDepositValue >= MaxDepositValueMin && playerMaxDepositValue < MaxDepositValueMax;
    }
}
