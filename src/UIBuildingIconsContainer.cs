/*
 * Keeps at most one map icon per building name under iconsRoot. AddBuildingIcon creates an icon
 * from the prefab registered for the requested type and replaces an existing icon only when its
 * type differs. RemoveBuildingIcon drops and destroys the icon. A single separate arrow icon is
 * attached or detached on request. Awake must build the prefab table before any icon is created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildingIconsContainer : MonoBehaviour {
	[SerializeField] public UIBuildingIconBuildingState buildingStatePrefab;
	[SerializeField] public UIBuildingIconWaitingForButtonState waitingForButtonStatePrefab;
	[SerializeField] public UIBuildingArrowIcon buildingArrowIcon;
	
	[SerializeField]
	public Transform iconsRoot;
	
	private Dictionary<string,UIBuildingIconBase> _icons = new Dictionary<string, UIBuildingIconBase>();
	private Dictionary<BuildingIconType, UIBuildingIconBase > _prefabs;
	
	private void Awake()
	{
		_prefabs = new Dictionary<BuildingIconType, UIBuildingIconBase>
		{
			{ BuildingIconType.BuildingState, buildingStatePrefab },
			{ BuildingIconType.WaitingForButton, waitingForButtonStatePrefab }
		};
	}

	public void AddBuildingIcon( Building building, BuildingIconType type )
	{
        var buildingName = building.buildingName;
        // The same building with the same type does nothing. A different type builds the new icon
        // before the old one is destroyed.
        if ( _icons.ContainsKey( buildingName ) )
		{
			var oldIcon = _icons[buildingName];
			if ( type != oldIcon.GetIconType() )
			{
				var icon = CreateBuildingIcon( type );
				icon.AttachToBuilding( building );

				_icons[buildingName] = icon;
				DestoryBuildingIcon( oldIcon );
			}
		}
		else
		{
			var icon = CreateBuildingIcon( type );
			icon.AttachToBuilding( building );

			_icons.Add( buildingName, icon );
		}
	}

	public void RemoveBuildingIcon( Building building )
	{
        var buildingName = building.buildingName;
        
		if ( _icons.ContainsKey( buildingName ) )
		{
			var icon = _icons[buildingName];
            _icons.Remove(buildingName);
			DestoryBuildingIcon( icon );
		}
	 
	}

	public void ShowPressArrow( BuildingInteract buildingInteract )
	{
		buildingArrowIcon.AttachToBuildingInteract( buildingInteract );
	}
	
	public void HidePressArrow( BuildingInteract buildingInteract )
	{
		buildingArrowIcon.DetachIcon();
	}
    private UIBuildingIconBase CreateBuildingIcon(BuildingIconType type)
	{
		// Only BuildingState and WaitingForButton have prefabs, so any other type throws
		// KeyNotFoundException here.
		var icon = Instantiate( _prefabs[type].gameObject ).GetComponent<UIBuildingIconBase>();
	    icon.transform.SetParent( iconsRoot, false );
		MakeDirtyIconsRoot();
		// Points at this container's own RectTransform, not iconsRoot. The cast yields null if the
		// transform is not a RectTransform.
		icon.parentRectTransform = transform as RectTransform;
		return icon;
	}

	private void DestoryBuildingIcon( UIBuildingIconBase icon )
	{
		Destroy( icon.gameObject );
	}

	private void MakeDirtyIconsRoot()
	{
		// Toggling inactive and then active re-runs OnDisable and OnEnable on the root and
		// everything under it.
		iconsRoot.gameObject.SetActive( false );
		iconsRoot.gameObject.SetActive( true );
	}
}
