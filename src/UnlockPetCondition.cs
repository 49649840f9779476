/*
 * Unlock condition read from XML that holds once a named pet character exists, optionally also
 * wearing a specific skin.
 */
using System;
using System.Xml;
using CharacterSystem;
using UnityEngine;

public class UnlockPetCondition : UnlockConditionBase
{
    string _petId;
    private string _petSkinId;

    public override bool IsFullfilled()
    {
        // Without a game controller the condition cannot be checked and is treated as unmet.
        if (!GameController.HasInstance)
        {
            return false;
        }
        BaseCharacter character = GameController.Instance.Characters.GetCharacterByName(_petId);
        if (character != null)
        {
            // When petSkinId is absent or empty, any skin is accepted and existence of the
            // character alone suffices.
            if (!String.IsNullOrEmpty(_petSkinId))
            {
                return character.GetCurrentCharacterSkin() == _petSkinId ? true : false;
            }
            return true;
        }
        return false;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            _petId = subtree.GetAttribute("petId");
            _petSkinId = subtree.GetAttribute("petSkinId");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }
}
