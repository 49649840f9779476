/*
 * Acts as a location placeholder whose prefab comes from a bundle. NeedLoad requests loading only
 * while the transform has no child and the locationIndex check passes. PutObject stores the loaded
 * prefab, and InstantiateObj creates one copy under this transform. ClearObject, which also runs
 * on disable, destroys the first child so the prefab can be instantiated again.
 */
using System;
using Assets.Scripts.Quests;
using UnityEngine;

public class LocationAsset : BaseLocationAsset
{
	public string assetName;

	public int locationIndex;

	private UnityEngine.Object _obj;

	/// <summary>
	/// Prevents a second instantiation until ClearObject resets this flag.
	/// </summary>
	private bool _haveWorkerInstance;

	public void InstantiateObj()
	{
		if (!this._haveWorkerInstance && this._obj != null)
		{
			UnityEngine.Object.Instantiate(this._obj, base.transform, false);
			this._haveWorkerInstance = true;
		}
	}

	private void OnDisable()
	{
		this.ClearObject();
	}

	public override bool NeedLoad()
	{
		return base.transform.childCount == 0 && this.CheckLocationIndex();
	}

	private bool CheckLocationIndex()
	{
		// A value of zero or below means the asset belongs to every location; otherwise it must
		// equal the current chapter's location index.
		if (this.locationIndex <= 0)
		{
			return true;
		}
		int locationIndex = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().LocationIndex;
		return locationIndex == this.locationIndex;
	}

	public override void PutObject(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			Debug.LogError("Asset not found " + this.assetName, base.gameObject);
			// A null object is only logged; any previously stored prefab is kept.
			return;
		}
		this._obj = obj;
	}

	public override string GetFullPath()
	{
		return "Assets/Prefabs/CharacterBundles/LocationCharacters/" + this.assetName + ".prefab";
	}

	public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
	{
		return BaseLocationAsset.LoadAssetType.GameObject;
	}

	public override void ClearObject()
	{
		if (base.transform.childCount > 0)
		{
			Transform p = base.transform.GetChild(0);
			// Destroy takes effect at the end of the frame, so childCount and NeedLoad still see
			// the child until then.
			UnityEngine.Object.Destroy(p.gameObject);
			this._haveWorkerInstance = false;
		}
	}
}
