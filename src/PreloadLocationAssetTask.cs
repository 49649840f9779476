/// <summary>
/// Completes at once so it never holds up loading. After all tasks finish, its post action starts a
/// load, passing false, when the bundle is neither loaded nor cached.
/// </summary>
public class PreloadLocationAssetTask : BaseBundleAssetTask
{
	public PreloadLocationAssetTask(string bundleName) : base(bundleName)
	{
	}

	public override void Do()
	{
		this.IsCompleted = true;
	}

	public override void DoPostAction()
	{
		AssetBundlesLoader instance = MonoSingleton<AssetBundlesLoader>.Instance;
		if (!instance.IsAssetBundleLoaded(this.BundleName) && !instance.IsBundleCached(this.BundleName))
		{
			instance.LoadAssetBundle(this.BundleName, false, null);
		}
	}
}
