/*
 * Serves as the base for per-bundle tasks run by LocationBundlesController. Each task is keyed by
 * its bundle name and collects location assets plus an optional location part. Do may be called
 * repeatedly until IsCompleted becomes true, after which DoPostAction runs. By default a task
 * needs no loading screen and has an empty post action.
 */
using System.Collections.Generic;

public abstract class BaseBundleAssetTask
{
	public string BundleName
	{
		get;
		private set;
	}

	public bool IsCompleted
	{
		get;
		protected set;
	}

	/// <summary>
	/// A struct, so when SetLocationPart is never called its sprites list is null. Subclasses check
	/// for that before using it.
	/// </summary>
	protected LocationAssetsHolder.LocationPart _part;

	protected List<BaseLocationAsset> _locationAssets = new List<BaseLocationAsset>();

	public BaseBundleAssetTask(string bundleName)
	{
		this.BundleName = bundleName;
	}

	public void AddLocationAsset(BaseLocationAsset locationAsset)
	{
		this._locationAssets.Add(locationAsset);
	}

	public void SetLocationPart(LocationAssetsHolder.LocationPart part)
	{
		this._part = part;
	}

	public abstract void Do();

	public virtual bool IsLoadingScreenRequeired()
	{
		return false;
	}

	public virtual void DoPostAction()
	{
	}

	public bool IsBundleCached()
	{
		return MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(this.BundleName);
	}
}
