/*
 * A reward that unlocks a pet animal from the magic box and creates its character. It is offered
 * by daily challenges and the roulette only while no character with that name exists, and it
 * supplies share data for the pet unlock.
 */
using Assets.Scripts.Core;
using System;
using UnityEngine;

public class SimpleAnimalReward : BaseReward
{
    public SimpleAnimalReward(string animalId) 
    {
        AnimalId = animalId;
    }

    public string AnimalId { get; private set; }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var animal = GameController.Instance.MagicBox.GetPetAnimalByName(AnimalId);
        // When the animal is found, it is flagged unlocked, tracked for analytics, given a
        // character and then given its default skin. The skin unlock follows character creation.
        // An unknown id does nothing.
        if (animal != null)
        {
            animal.Unlocked = true;
            AnalyticsController.Instance.TrackChallangePetUnlocked(AnimalId);
            GameController.Instance.MyPets.UnlockPetAndCreateCharacter(animal, false);
            GameController.Instance.MyPets.UnlockDefaultSkin(animal);
        }
    }

    public override bool IsReceivableFromDCh()
    {
        // Ownership is judged by whether a character exists, not by the animal's Unlocked flag.
        return GameController.Instance.Characters.GetCharacterByName(AnimalId) == null;
    }

    public override bool IsReceivableFromRoulette()
    {
        return GameController.Instance.Characters.GetCharacterByName(AnimalId) == null;
    }

    public override string GetAnalyticsName()
    {
        return AnimalId;
    }

    public override SocialShareData GetSocialShareData()
    {
        return new SocialShareData(SocialShareType.PetUnlocked, AnimalId);
    }
}
