/*
 * Serialized asset holding analytics settings. Callers get the per-platform entry through
 * GetPlatformSettingsForCurrentPlatform, which matches the fixed id from GetPlatformId against
 * each entry's platformId, while the other getters return single shared values unchanged.
 */
using System;
using System.Linq;
using UnityEngine;

public class AnalyticsSettings : ScriptableObject
{
    [SerializeField]
    private PlatformSettings[] _platformSettings;

    [SerializeField]
    private AdjustAnalyticsSettings _adjust;

    [SerializeField]
    private string _abAnalyticsURL;

    [SerializeField]
    private string _abTestingPrefix;

    [SerializeField]
    private int _memoryWarningCooldown;

    public AdjustAnalyticsSettings GetAdjustSettings()
    {
        return _adjust;
    }

    public string GetABAnalyticsURL()
    {
        return _abAnalyticsURL;
    }

    public string GetABTestingPrefix()
    {
        return _abTestingPrefix;
    }

    public PlatformSettings GetPlatformSettingsForCurrentPlatform()
    {
        return GetPlatformSettings(GetPlatformId());
    }

    public PlatformSettings GetPlatformSettings(string platformId)
    {
        // Returns the first entry whose platformId equals the argument, compared ordinally and
        // case-sensitively. Later duplicates are ignored, and no match or an empty array gives
        // null.
        return _platformSettings.FirstOrDefault((PlatformSettings x) => platformId.Equals(x.platformId));
    }

    public int GetMemoryWarningCooldown()
    {
        return _memoryWarningCooldown;
    }

    [Serializable]
    public class PlatformSettings
    {
        /// <summary>
        /// Must match the id requested by GetPlatformId exactly, or lookups for the current
        /// platform return null.
        /// </summary>
        public string platformId;

        public bool enabledMohicanAnalytics;

        public int mohicanGameId;

        public bool enabledDevToDevAnalytics;

        public string devToDevKey;

        public string devToDevSecret;

        public bool enableDevToDevLogs;

        public bool enabledAdjustAnalytics;

        public string adjustAppToken;

        public bool enabledNewBackOfficeAnalytics;

        public string newBackOfficeAppId;

        public string newBackOfficeTestAppId;

        public bool enableNewBackOfficeLogs;

        public bool enabledSessionTracker;
    }

    private string GetPlatformId()
    {
        // Answers "android" on every platform, so only the entry with this id is ever used for the
        // current platform.
        return "android";
    }
}
