/*
 * Each frame, while EnableUpdate(true) is in effect, asks the PetsController to update the timer
 * of its pet animal.
 */
using CharacterSystem;
using UnityEngine;

public class PetCharacter : BaseCharacter
{
    public PetAnimal animalPet;
    public PetsController petsCont;

    private bool _canUpdatePet;

    private void Update()
    {
        if (_canUpdatePet)
        {
            petsCont.UpdateTimer(animalPet);
        }
    }

    public void EnableUpdate(bool status)
    {
        _canUpdatePet = status;
    }
}
