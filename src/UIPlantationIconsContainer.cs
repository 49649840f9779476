/*
 * Keeps at most one status icon per plantation id, spawning it under iconsRoot from the prefab
 * mapped to its pour status. AddPlantationIcon creates an icon or swaps it when a plantation's
 * status changes, and RemovePlantationIcon drops and destroys it. Awake must have built the prefab
 * map before any icon is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlantationIconsContainer : MonoBehaviour
{
	public UIPlantationIconNeedWater needWaterStatePrefab;

	public UIPlantationIconGetReward getRewardStatePrefab;

	public Transform iconsRoot;

	/// <summary>
	/// Only NeedWater and GetReward have prefabs; any other status throws KeyNotFoundException in
	/// CreatePlantationIcon.
	/// </summary>
	private Dictionary<PlantElement.PlantPourStatus, UIPlantationIconBase> _prefabs;

	private Dictionary<string, UIPlantationIconBase> _icons = new Dictionary<string, UIPlantationIconBase>();

	private void Awake()
	{
		_prefabs = new Dictionary<PlantElement.PlantPourStatus, UIPlantationIconBase>
		{
			{
				PlantElement.PlantPourStatus.NeedWater,
				needWaterStatePrefab
			},
			{
				PlantElement.PlantPourStatus.GetReward,
				getRewardStatePrefab
			}
		};
	}

	public void AddPlantationIcon(Plantation plantation, PlantElement.PlantPourStatus pourStatus)
	{
		string id = plantation.id;
		if (_icons.ContainsKey(id))
		{
			UIPlantationIconBase oldIcon = _icons[id];
			// A changed status builds and attaches the new icon before the old one is destroyed;
			// the same status leaves the existing icon untouched.
			if (pourStatus != oldIcon.GetIconType())
			{
				UIPlantationIconBase newIcon = CreatePlantationIcon(pourStatus);
				newIcon.AttachToBuilding(plantation);
				_icons[id] = newIcon;
				DestroyPlantationIcon(oldIcon);
			}
			return;
		}
		UIPlantationIconBase icon = CreatePlantationIcon(pourStatus);
		icon.AttachToBuilding(plantation);
		_icons.Add(id, icon);
	}

	public void RemovePlantationIcon(Plantation plantation)
	{
		string id = plantation.id;
		if (_icons.ContainsKey(id))
		{
			UIPlantationIconBase icon = _icons[id];
			_icons.Remove(id);
			DestroyPlantationIcon(icon);
		}
	}

	public UIPlantationIconBase GetIconById(string id)
	{
		// Returns null for an id with no icon.
		return _icons.ContainsKey(id) ? _icons[id] : null;
	}

	private UIPlantationIconBase CreatePlantationIcon(PlantElement.PlantPourStatus pourStatus)
	{
		UIPlantationIconBase component = Object.Instantiate(_prefabs[pourStatus].gameObject).GetComponent<UIPlantationIconBase>();
		component.transform.SetParent(iconsRoot, false);
		component.parentRectTransform = (base.transform as RectTransform);
		MakeDirtyIconsRoot();
		return component;
	}

	private void DestroyPlantationIcon(UIPlantationIconBase icon)
	{
		Object.Destroy(icon.gameObject);
	}

	private void MakeDirtyIconsRoot()
	{
		// Turning iconsRoot off and on runs OnDisable and OnEnable on its components after each
		// new icon is added.
		iconsRoot.gameObject.SetActive(false);
		iconsRoot.gameObject.SetActive(true);
	}
}
