/*
 * Editor-set ad configuration: provider app keys, a timer toggle, and the settings source, which
 * is the local settings when assigned and a server-backed source otherwise.
 */
using UnityEngine;

public class AdsSettings : ScriptableObject
{
    [SerializeField]
    private string _superSonicAndroidAppKey;
    [SerializeField]
    private string _superSonicIOSAppKey;
    [SerializeField]
    private LocalAdsSettings _localSettings;
    [SerializeField]
    private bool _isTimerEnabled = false;

    public string SuperSonicAppKey
    {
        get { return _superSonicAndroidAppKey; }
    }

    public bool IsTimerEnabled
    {
        get { return _isTimerEnabled; }
    }

    public IAdsSettings GetIAdsSettings()
    {
        if (_localSettings == null)
        {
            return new ServerAdsSettings();
        }

        return _localSettings;
    }
}
