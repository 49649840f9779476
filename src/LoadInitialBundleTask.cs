/*
 * Ensures a bundle is loaded at its expected version. It completes at once when bundles are
 * disabled or when the loaded version equals the full version. Otherwise it unloads any stale copy
 * and requests a load, leaving completion to a later Do call made after the load event.
 */
using UnityEngine;

public class LoadInitialBundleTask : BaseBundleAssetTask
{
	public LoadInitialBundleTask(string bundleName) : base(bundleName)
	{
	}

	public override bool IsLoadingScreenRequeired()
	{
		return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(this.BundleName);
	}

	public override void Do()
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled())
		{
			this.IsCompleted = true;
			return;
		}
		int version;
		// The out value is the version of the bundle currently loaded.
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(this.BundleName, out version))
		{
			int bundleFullVersion = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleFullVersion(this.BundleName);
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogWarning(string.Concat(new object[]
				{
					"Compare bundle versions ",
					this.BundleName,
					" ",
					bundleFullVersion,
					" ",
					version
				}));
			}
			// For example, loaded version 3 against full version 4 unloads the bundle and loads it
			// again.
			if (bundleFullVersion == version)
			{
				this.IsCompleted = true;
				return;
			}
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(this.BundleName, true);
		}
		// IsCompleted stays false here. The controller calls Do again on the load event, and at
		// that point the version check should pass.
		MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(this.BundleName, true, null);
	}
}
