/// <summary>
/// Loading mode used while locations load: it shows location captions and reads its progress live
/// from the GameController's location controller on every call.
/// </summary>
public class LocationsLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading", "Predefined");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading...", "Predefined");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();
    }
}
