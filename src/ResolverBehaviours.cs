/*
 * Strategy objects that set how a save conflict is handled in four situations: start, map,
 * internet becoming available, and mismatch. Each subclass states whether it is a mismatch case,
 * its automatic merge choice and a debug name, and may override the resolving status and the title
 * and description text keys. IsAutoMergeRequired combines the mismatch flag with the social login
 * state.
 */
using static SavesResolverNew;
public abstract class BaseResolverBehaviour
{
    /// <summary>
    /// True only when the behaviour is not a mismatch and the friends platform is not logged in, so
    /// OnStart and OnMap can auto-merge for logged-out players while OnConnect and OnMismatch never
    /// do.
    /// </summary>
    public bool IsAutoMergeRequired()
    {
        return !IsMismatchBehaviour() && !MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn();
    }

    public abstract bool IsMismatchBehaviour();
    public abstract AutoMergeBehaviour GetAutoMergeBehaviour();
    public abstract string GetDebugName();

    /// <summary>
    /// Base defaults are kept by OnStart and OnMap; OnConnect overrides only the status, and
    /// OnMismatch overrides the status and both text keys.
    /// </summary>
    public virtual ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSaves;
    }

    public virtual string GetTitleTextKey()
    {
        return "SavesResolver.Title";
    }

    public virtual string GetDescTextKey()
    {
        return "SavesResolver.ServerDescription";
    }
}

public class OnConnectResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnInternetBecameAvailable";
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnInternetBecameAvailable;
    }
}

public class OnMapResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return false;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnMap";
    }

}
public class OnMismatchResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.Disabled;
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnMismatch;
    }

    public override string GetDebugName()
    {
        return "OnMismatch";
    }

    public override string GetTitleTextKey()
    {
        return "SavesResolver.TitleMismatch";
    }

    public override string GetDescTextKey()
    {
        return "SavesResolver.DescMismatch";
    }
}

public class OnStartResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return false;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnStart";
    }
}
