/*
 * Unity asset with a challenge's static settings: icon, text key, level ids as strings, and
 * prerequisite quest and building.
 */
using UnityEngine;

public class DailyChallengeSO : ScriptableObject
{
    public string bundlesName;
    public string iconPath;
    public string descriptionTextKey;
    public string[] levels;
    public string completedQuestId = string.Empty;
    public string needfullBuildingId = string.Empty;
    public string match3BG = string.Empty;
}
