/// <summary>
/// Forces a fresh load: construction unloads the bundle if it is loaded. Do then requests a load,
/// and completes when a later Do call finds the bundle loaded.
/// </summary>
public class ReloadBundleAssetTask : BaseBundleAssetTask
{
	public ReloadBundleAssetTask(string bundleName) : base(bundleName)
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName))
		{
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(bundleName, true);
		}
	}

	public override void Do()
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(this.BundleName))
		{
			this.IsCompleted = true;
		}
		else
		{
			MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(this.BundleName, true, null);
		}
	}
}
