/*
 * Loads a location bundle and fills the scene from it. Do requests the bundle when it is not yet
 * loaded. When the controller calls Do again after the load event, PutGameObjects resolves each
 * registered location asset by its load type and passes the result to PutObject. It then assigns
 * sprites from the bundle's LocationSpriteMapper to every renderer listed in the location part,
 * and finally marks the task complete.
 */
using System;
using UnityEngine;

public class LoadLocationAssetsTask : BaseBundleAssetTask
{
	public LoadLocationAssetsTask(string bundleName) : base(bundleName)
	{
	}

	public override bool IsLoadingScreenRequeired()
	{
		return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(this.BundleName);
	}

	public override void Do()
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(this.BundleName))
		{
			this.PutGameObjects();
		}
		else
		{
			// Completion waits until Do runs again after this load finishes.
			MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(this.BundleName, true, null);
		}
	}

	private void PutGameObjects()
	{
		// The mapper asset name is derived from the bundle name; both the per-asset sprite path
		// and the location-part sprites use it.
		string mapperName = AssetBundlesLoader.GetMapperName(this.BundleName);
		foreach (BaseLocationAsset baseLocationAsset in this._locationAssets)
		{
			UnityEngine.Object @object;
			switch (baseLocationAsset.GetLoadAssetType())
			{
			case BaseLocationAsset.LoadAssetType.GameObject:
				@object = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(this.BundleName, baseLocationAsset.GetAssetName(), true);
				break;
			case BaseLocationAsset.LoadAssetType.Sprite:
				// In the old mode each sprite is loaded as a separate bundle asset; otherwise it
				// is looked up by name in the mapper.
				if (ResourceManager.GetGeneralSettings().oldSpriteLoadingMode)
				{
					@object = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>(this.BundleName, baseLocationAsset.GetAssetName(), true);
				}
				else
				{
					LocationSpriteMapper bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<LocationSpriteMapper>(this.BundleName, mapperName, true);
					// A missing mapper yields null, which the asset's PutObject reports as not
					// found.
					@object = ((!(bundleAssetByName != null)) ? null : bundleAssetByName.GetSpriteByName(baseLocationAsset.GetAssetName()));
				}
				break;
			default:
				// All other load types are fetched by full path rather than by name.
				@object = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<UnityEngine.Object>(this.BundleName, baseLocationAsset.GetFullPath(), true);
				break;
			}
			baseLocationAsset.PutObject(@object);
		}
		// A default part, one that was never set, has null sprites and skips this step.
		if (this._part.sprites != null)
		{
			LocationSpriteMapper bundleAssetByName2 = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<LocationSpriteMapper>(this.BundleName, mapperName, true);
			for (int i = 0; i < this._part.sprites.Count; i++)
			{
				string spritePath;
				LocationAssetsHolder.LocationSprites locationSprites = this._part.sprites[i];
				spritePath = locationSprites.spritePath;
				// A sprite missing from the mapper, or a missing mapper, gives null, which clears
				// the listed renderers.
				UnityEngine.Object object2 = (!(bundleAssetByName2 != null)) ? null : bundleAssetByName2.GetSpriteByName(spritePath);
				for (int j = 0; j < this._part.sprites[i].spriteRenderers.Count; j++)
				{
					LocationAssetsHolder.LocationSprites locationSprites2 = this._part.sprites[i];
					locationSprites2.spriteRenderers[j].sprite = (object2 as Sprite);
				}
			}
		}
		this.IsCompleted = true;
	}
}
