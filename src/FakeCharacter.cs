/*
 * Plain data holder for ICachedCharacter: each getter returns its settable property. It can carry
 * a character's name, prefab, skin, idle flag, position, rotation and bool animation parameter
 * without a scene object.
 */
using UnityEngine;

public class FakeCharacter : ICachedCharacter
{
    public string CharacterName { get; set; }

    public string PrefabName { get; set; }

    public string CurrentCharacterSkin { get; set; }

    public bool IdleEnabled { get; set; }

    public Vector3 Position { get; set; }

    public Vector3 Rotation { get; set; }

    /// <summary>
    /// No value is checked; the getters return whatever was set, including null.
    /// </summary>
    public string AnimBoolParam { get; set; }

    public string GetCharacterName()
    {
        return CharacterName;
    }

    public string GetPrefabName()
    {
        return PrefabName;
    }

    public string GetCurrentCharacterSkin()
    {
        return CurrentCharacterSkin;
    }

    public bool IsIdleEnabled()
    {
        return IdleEnabled;
    }

    public Vector3 GetPosition()
    {
        return Position;
    }

    public Vector3 GetRotation()
    {
        return Rotation;
    }

    public string GetAnimBoolParam()
    {
        return AnimBoolParam;
    }
}
