/*
 * Asset configuring daily bonuses: reward sets per circle, days per circle, the day cap and
 * notification settings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DailyBonusData", menuName = "Scriptable Objects/DailyBonus/DailyBonusData")]
public class DailyBonusData : ScriptableObject
{
    public List<DailyBonusSet> sets;
    public int circleStep = 5;
    public int maxDayCount = 25;
    public bool enableNotifications;
    public int notificationDeltaTime;
}
