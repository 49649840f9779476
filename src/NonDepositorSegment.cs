/*
 * An offer segment for players who have never bought. It matches when IAPHistory reports no
 * purchases and its day count falls inside the configured inclusive range.
 */
using Assets.Scripts.Core;

public class NonDepositorSegment : OfferSegment
{
    public override bool IsDepositor => false;
    public int RegTimeMin { get; set; }
    public int RegTimeMax { get; set; }

    public override bool IsActive()
    {
        if (IAPHistory.IsDepositor())
            return false;
        if (!CheckRegDays())
            return false;
        return true;
    }

    public override void InitByJSON(SimpleJSON.JSONNode json)
    {
        base.InitByJSON(json);
        RegTimeMin = json["regmin"].AsInt;
        RegTimeMax = json["regmax"].AsInt;
    }

    /// <summary>
    /// The day count comes from IAPHistory.GetDaysWithoutPurchase. Both bounds are inclusive.
    /// </summary>
    private bool CheckRegDays()
    {
        var regTime = IAPHistory.GetDaysWithoutPurchase();
        return regTime >= RegTimeMin && regTime <= RegTimeMax;
    }
}
