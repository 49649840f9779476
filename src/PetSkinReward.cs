/*
 * A reward that unlocks a pet skin in the magic box and puts it on the named pet's character when
 * that character exists.
 */
using Assets.Scripts.Core;
using System;

public class PetSkinReward : BaseReward
{
    private string _petName;
    private string _skinId;

    public PetSkinReward(string petName, string skinId)
    {
        _petName = petName;
        _skinId = skinId;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override bool IsReceivableFromRoulette()
    {
        var character = GameController.Instance.Characters.GetCharacterByName(_petName);
        // The roulette offers it only when the pet character already exists and the skin exists
        // and is still locked.
        if (character == null)
            return false;
        var skin = GameController.Instance.MagicBox.GetPetSkinById(_skinId);
        return skin != null && !skin.Unlocked;
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var skin = GameController.Instance.MagicBox.GetPetSkinById(_skinId);
        if (skin != null)
        {
            skin.Unlocked = true;
            var character = GameController.Instance.Characters.GetCharacterByName(_petName);
            // The skin stays unlocked even when no character has this name; only equipping is
            // skipped.
            if (character != null)
                character.SetCharacterSkin(_skinId);
        }
    }
}
