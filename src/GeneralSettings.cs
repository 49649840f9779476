/*
 * A ScriptableObject of build and environment switches: debug and test flags, server address,
 * bundle version, build numbers, graphics quality and login behaviour. Its getters are thin.
 * MajorBundleVersionInt casts the enum to its number, and GetBuildNumber parses the Android
 * version code.
 */
using UnityEngine;
using System;

public class GeneralSettings : ScriptableObject
{
    /// <summary>
    /// These numbers are exactly what MajorBundleVersionInt returns, so editing a value changes
    /// that result.
    /// </summary>
    public enum MajorBundleVersion
    {
        Test = 1,
		Dev = 121,
        Staging = 125,
        Production = 129
    }

    public enum Environment
    {
        Development = 0,
        Staging = 2,
        Production = 3
    }

    public enum GraphicsQuality
    {
        ByScreenSize,
        ForceSD,
        ForceHD
    }

    public bool DebugMode;
    public bool disableAudio;

    public bool dontEncryptLocalSaves;

    public bool disableAssetBundlesInEditMode = true;

    public int cacheExpirationDelay;
    public MajorBundleVersion majorBundleVersion;
    public string androidVersionCode;
    public string iosBuildNumber;

    public string webglBuildNumber;

    public bool disableServerInEditMode;

    public bool disableMatch3FUE;
    public bool disableGardenSceneFUE;

    public bool enableM3ForceFinishButton;//для тестов
    public bool m3ForceFinishDC;//для тестов

    public string serverBaseUrl;
    public Environment environment;

    public string autoBuildAppVersion;
    public int autoBuildMajorBundleVersionDev;
    public int autoBuildMajorBundleVersionStaging;
    public int autoBuildMajorBundleVersionProd;

	public bool oldSpriteLoadingMode;

    public GraphicsQuality graphicsQuality;

	[Tooltip("For testing tournaments")]
	public string newUserName;

	//Если true, то при запуске игры, если юзер не логинился, то автоматом выполнится FB LOGIN
	public bool enterGameWithFBLogin;

    public int MajorBundleVersionInt
    {
        get { return (int) majorBundleVersion; }
    }

    public string GetBaseURL()
    {
        return serverBaseUrl;
    }

	[ContextMenu("Update settings")]
	public void UpdateSettings()
	{
		
	}

    public int GetBuildNumber()
    {
        // Convert.ToInt32 returns 0 for a null string and throws FormatException for non-numeric
        // text.
        return Convert.ToInt32(androidVersionCode);
    }

}
