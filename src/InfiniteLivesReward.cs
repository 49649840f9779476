/*
 * A reward that grants a number of minutes without losing hearts. It formats that duration as
 * hours and minutes for the UI, and tags analytics with the minute count.
 */
using System;
using UnityEngine;

public class InfiniteLivesReward : BaseReward
{
    public InfiniteLivesReward(int minutes) : base(minutes, RewardType.InfiniteLives) {}

    public override string GetUIPrefabName() { return "InfiniteLives"; }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        // Passes the minutes amount together with 60.
        GameController.Instance.AddHoursNotLoseHearts(GetAmount(), 60);
    }

    public override string GetUIText()
    {
        var time = new TimeSpan(0, GetAmount(), 0);
        
        // time.Minutes is only the leftover minutes (0–59). For example, 90 gives 1 hour 30
        // minutes in the hours format, and 120 gives 2 through the hours-only format. TotalHours
        // keeps spans over a day whole, so 1500 minutes shows 25 hours.
        if(time.Minutes > 0)
            return string.Format(Language.Get("TimerFormat.Hours", "Common"), Mathf.FloorToInt((float)time.TotalHours), time.Minutes);
        else
            return string.Format(Language.Get("TimerFormat.HoursOnly", "Common"), Mathf.FloorToInt((float)time.TotalHours));
    }

    public override void DoPostAction()
    {
        GameController.Instance.FUE.TryShowFUEConditionsByName("infinite_lives", false);
    }

    public override string GetAnalyticsName()
    {
        return "infinite_lives";
    }

    public override string GetFullAnalyticsName()
    {
        // For example, 90 minutes gives "infinite_lives_90m".
        return $"{GetAnalyticsName()}_{_amount}m";
    }
}
