/*
 * Hunger icon for characters. A click passes the NeedEat state to the character and, for a pet
 * character, feeds that pet.
 */
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterIconNeedEatState : UICharactersIconBase
{
	[SerializeField] public Image progressBarImage;
    [SerializeField] public float minValue = .05f;

    public override PetAnimal.EatState GetIconType()
    {
        return PetAnimal.EatState.NeedEat;
    }

    public override void OnIconClick()
    {
        base.OnIconClick();
        _parent.OnBuildingClick( GetIconType() );

        if ( _parent is PetCharacter )
        {
            // The pet is looked up by character name. If no pet matches, the click is still
            // forwarded but nothing is fed.
            var pet = GameController.Instance.MagicBox.GetPetAnimalByName( _parent.characterName );
            if ( pet != null )
            {
                GameController.Instance.MyPets.FeedPet( pet );
            }
            
        }
    }
}
