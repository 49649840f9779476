using Assets.Scripts.Core;

// A/B test of match-3 levels. ABSettings (the "ABSettings" asset of the settings bundle, or of
// Resources) lists the levels under test and their variants. The player's group is the test's id:
// when the test changes, the saved group starts anew. A level keeps the variant it was first given
// (ABSavesData holds the level and its variant) until another level under test is played.
public class ABController
{
    private const string SETTINGS_NAME = "ABSettings";

    private ABSettings _settings;

    public void Initialize()
    {
        _settings = LoadSettings();
        if (_settings == null)
            return;

        ABSavesData saves = GetSaves();
        string groupName = _settings.GetTestingId().ToString();
        if (saves != null && saves.GroupName != groupName)
        {
            saves.SetNewGroup(groupName);
        }
    }

    // The level's variant under test, or null when the level is not tested (then the usual level file is played).
    public ABLevelData GetABLevelData(int levelNum)
    {
        if (_settings == null)
            return null;

        ABSavesData saves = GetSaves();
        if (saves == null)
            return null;

        int prevVariant = saves.Level == levelNum ? saves.Variant : 0;
        ABLevelAsset asset = _settings.GetLevelAsset(levelNum, prevVariant);
        if (asset == null)
            return null;

        saves.Level = levelNum;
        saves.Variant = asset.variant;

        return new ABLevelData(saves.GroupName, asset, _settings.GetTestingId());
    }

    private static ABSavesData GetSaves()
    {
        if (!StorageController.HasInstance || StorageController.Instance.SavesData == null)
            return null;

        return StorageController.Instance.SavesData.ABT;
    }

    private static ABSettings LoadSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            ABSettings fromBundle =
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<ABSettings>("settings", SETTINGS_NAME);
            if (fromBundle != null)
                return fromBundle;
        }

        return ResourceManager.GetResource<ABSettings>(SETTINGS_NAME);
    }
}
