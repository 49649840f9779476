/*
 * Base for map icons tied to a character. AttachToBuilding stores the character and targets its
 * transform at its dialogue offset.
 */
using UnityEngine;

public abstract class UICharactersIconBase : UIMapAttachedElement
{
    protected CharacterSystem.BaseCharacter _parent;

    public void AttachToBuilding(CharacterSystem.BaseCharacter character)
    {
        _parent = character;
        SetTarget(character.transform, character.dialogueOffset);
    }

    public abstract PetAnimal.EatState GetIconType();

    public virtual void OnIconClick()
    {
    }
}
