using UnityEngine;

// A character whose state the saves keep (SavesData.AddCharactersData): a character on the scene
// (CharacterSystem.BaseCharacter) or one that is only remembered (FakeCharacter).
public interface ICachedCharacter
{
    string GetCharacterName();

    string GetPrefabName();

    string GetCurrentCharacterSkin();

    bool IsIdleEnabled();

    Vector3 GetPosition();

    Vector3 GetRotation();

    string GetAnimBoolParam();
}
