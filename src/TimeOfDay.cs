/// <summary>
/// A part of the player's local day, as a quest condition (ConditionTimeOfDayAction) names it in
/// its XML: morning 6:00-12:00, day 12:00-18:00, evening 18:00-22:00, night 22:00-6:00.
/// </summary>
public enum TimeOfDay
{
    Morning,
    Day,
    Evening,
    Night
}
