/// <summary>
/// Loading mode used while bundles load: it shows resource captions and reads its progress live
/// from the SceneLoader's bundle progress on every call.
/// </summary>
public class ResourcesLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading", "Predefined");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading...", "Predefined");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgressValue();
    }
}
