/*
 * Keeps at most one icon per character name under iconsRoot and chooses the prefab by the pet's
 * eat state. AddCharacterIcon swaps an existing icon only when the state differs, and
 * RemoveCharacterIcon destroys the icon. Awake must build the prefab table first.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterIconsContainer : MonoBehaviour {
	[SerializeField] public UICharacterIconNeedEatState NeedEatStatePrefab;
	[SerializeField] public UICharacterIconGetRewardState GetRewardButtonStatePrefab;

	[SerializeField]
	public Transform iconsRoot;
	
	private Dictionary<string,UICharactersIconBase> _icons = new Dictionary<string, UICharactersIconBase>();
	private Dictionary<PetAnimal.EatState, UICharactersIconBase > _prefabs;
	
	private void Awake()
	{
		_prefabs = new Dictionary<PetAnimal.EatState, UICharactersIconBase>
		{
			{ PetAnimal.EatState.NeedEat, NeedEatStatePrefab },
			{ PetAnimal.EatState.GetReward, GetRewardButtonStatePrefab }
		};
	}
	
	public void AddCharacterIcon( BaseCharacter character, PetAnimal.EatState type )
	{
        var characterName  = character.characterName;
        // The same character with the same state leaves the icon alone. Otherwise the new icon is
        // registered before the old one is destroyed.
        if ( _icons.ContainsKey( characterName ) )
		{
			var oldIcon = _icons[characterName];
			if ( type != oldIcon.GetIconType() )
			{
				var icon = CreateBuildingIcon( type );
				icon.AttachToBuilding( character );

				_icons[characterName] = icon;
				DestroyCharacterIcon( oldIcon );
			}
		}
		else
		{
			var icon = CreateBuildingIcon( type );
			icon.AttachToBuilding( character );

			_icons.Add( characterName, icon );
		}
	}

	public void RemoveCharacterIcon( BaseCharacter character )
	{
        var characterName = character.characterName;

		if ( _icons.ContainsKey( characterName ) )
		{
			var icon = _icons[characterName];
            _icons.Remove( characterName );
			DestroyCharacterIcon( icon );
		}

	}

    private UICharactersIconBase CreateBuildingIcon( PetAnimal.EatState type )
    {
	    // Only NeedEat and GetReward have prefabs, so any other state throws KeyNotFoundException.
	    var icon = Instantiate( _prefabs[type].gameObject ).GetComponent<UICharactersIconBase>();
	    icon.transform.SetParent( iconsRoot, false );
	    MakeDirtyIconsRoot();
	    // Uses this container's RectTransform, not iconsRoot.
	    icon.parentRectTransform = transform as RectTransform;
	    return icon;
    }

    private void DestroyCharacterIcon( UICharactersIconBase icon )
    {
	    Destroy( icon.gameObject );
    }

	private void MakeDirtyIconsRoot()
	{
		// Deactivating and then reactivating the root re-runs OnDisable and OnEnable on it and on
		// all its children.
		iconsRoot.gameObject.SetActive( false );
		iconsRoot.gameObject.SetActive( true );
	}
}
