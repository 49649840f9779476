/// <summary>
/// Removes a bundle's content from the scene and completes in a single Do call. Each registered
/// location asset clears its object, every renderer in the location part loses its sprite, and a
/// loaded bundle is unloaded with false as the flag, whereas the other shown unload calls pass
/// true.
/// </summary>
public class UnloadLocationAssetTask : BaseBundleAssetTask
{
	public UnloadLocationAssetTask(string bundleName) : base(bundleName)
	{
	}

	public override void Do()
	{
		foreach (BaseLocationAsset baseLocationAsset in this._locationAssets)
		{
			baseLocationAsset.ClearObject();
		}
		if (this._part.sprites != null)
		{
			for (int i = 0; i < this._part.sprites.Count; i++)
			{
				for (int j = 0; j < this._part.sprites[i].spriteRenderers.Count; j++)
				{
					LocationAssetsHolder.LocationSprites locationSprites = this._part.sprites[i];
					locationSprites.spriteRenderers[j].sprite = null;
				}
			}
		}
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(this.BundleName))
		{
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(this.BundleName, false);
		}
		this.IsCompleted = true;
	}
}
