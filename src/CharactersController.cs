/*
 * Keeps the scene's characters in a dictionary keyed by characterName, and spawns, reuses,
 * removes, pauses and resumes them. CreateCharacterInScene either reuses a registered character or
 * instantiates a prefab loaded by name. In both cases it enables the AI, applies the skin and
 * records in mainCharacter any character whose AI is flagged as main. DisableCharacters and
 * EnableCharacters walk the same dictionary to freeze and unfreeze animators, AI and movement. The
 * game-unit callbacks are empty.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using UnityEngine;

public class CharactersController : IGameUnit
{
    private readonly Dictionary<string, BaseCharacter> _characters = new Dictionary<string, BaseCharacter>();
    public BaseCharacter mainCharacter;

    public void LoadStartCharactersIdles()
    {
        if (_characters.Count == 0)
        {
            return;
        }

        foreach (var pair in _characters)
        {
            if (pair.Value.CharacterAI != null)
            {
                pair.Value.CharacterAI.LoadStartGameActions();
            }
        }
    }

    /// <summary>
    /// Inserts or overwrites by name, so a duplicate name replaces the old entry instead of
    /// throwing.
    /// </summary>
    private void AddCharacter(BaseCharacter character)
    {
        if (!_characters.ContainsKey(character.characterName))
        {
            _characters.Add(character.characterName, character);
        }
        else
        {
            _characters[character.characterName] = character;
        }
    }

    /// <summary>
    /// Unregisters by name and drops the character from the storage cache; if the name is not
    /// registered, neither step happens.
    /// </summary>
    private void RemoveCharacter(BaseCharacter character)
    {
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);
            if (character != null)
            {
                MonoSingleton<StorageController>.Instance.RemoveCharacterFromCache(character);
            }
        }
    }

    public BaseCharacter GetCharacterByName(string charName)
    {
        if (string.IsNullOrEmpty(charName))
        {
            return null;
        }

        // Null, empty or unknown names give null instead of throwing.
        return !_characters.ContainsKey(charName) ? null : _characters[charName];
    }

    public Dictionary<string, BaseCharacter> GetAllCharacters()
    {
        return _characters;
    }

    public BaseCharacter CreateCharacterInScene(string characterPrefabName, Vector3 position, Vector3 rotation,
        bool idleEnabled = true, string skinName = "")
    {
        BaseCharacter character = null;
        // The prefab name is used as the dictionary key here, so a character is reused only when
        // its characterName equals that prefab name.
        if (_characters.ContainsKey(characterPrefabName) && _characters[characterPrefabName] != null)
        {
            character = _characters[characterPrefabName];
            // The path is cleared before the character is moved, so it does not keep walking an
            // old route from the new spot.
            if (character.MovementController != null)
            {
                character.MovementController.ResetMovement();
            }

            character.SetPosition(position);
            character.SetRotation(rotation);
            if (character.CharacterAI != null)
            {
                character.CharacterAI.Enable(idleEnabled);
                // mainCharacter changes only when the AI is flagged as main; otherwise the
                // previous value stays.
                if (character.CharacterAI.MainCharacter)
                {
                    mainCharacter = character;
                }
            }

            character.SetCharacterSkin(skinName);
            return character;
        }

        var character2 = ResourceManager.GetLocationAssetByName<GameObject>(characterPrefabName);



        if (character2 == null)
        {
            // If the exact name has no asset, any name containing "Alice" falls back to the
            // "Alice" prefab. For example, "AliceWinter" loads "Alice", and the spawned object is
            // then named "Alice" too.
            if (characterPrefabName.Contains("Alice"))
            {
                characterPrefabName = "Alice";
            }


            GameObject asset = ResourceManager.GetLocationAssetByName<GameObject>(characterPrefabName);
            if (asset != null)
            {
                character2 = asset;
            }
            else
            {
                // No prefab was found, so null is returned, because character is still null here.
                return character;
            }
        }

        var gameObject = Object.Instantiate(character2);
        gameObject.name = characterPrefabName;
        gameObject.transform.position = position;
        // Rotation is given as Euler angles in degrees.
        gameObject.transform.rotation = Quaternion.Euler(rotation);
        character = gameObject.GetComponent<BaseCharacter>();
        // A prefab without a BaseCharacter component is still instantiated, but it is neither
        // configured nor registered, and null is returned.
        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (character.CharacterAI.MainCharacter)
                {
                    mainCharacter = character;
                }
            }

            character.SetCharacterSkin(skinName);
            // Registered under characterName, not under the GameObject name set above.
            AddCharacter(character);
        }

        return character;
    }

    public void RemoveCharacterFromScene(string characterName)
    {
        var character = GetCharacterByName(characterName);
        if (character != null)
        {
            RemoveCharacter(character);
            Object.Destroy(character.gameObject);
        }
    }

    /// <summary>
    /// Freezes each registered character: animator off, AI paused, path cleared.
    /// </summary>
    public void DisableCharacters()
    {
        var dictionary = GetAllCharacters();
        foreach (var pair in dictionary)
        {
            // Entries that compare as null (destroyed or missing objects) are logged in debug mode
            // and skipped.
            if (pair.Value == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogFormat("Character {0} has in charactersList, but not been in the scene", pair);
                }

                continue;
            }

            // Characters missing any of the three components, or whose AI is marked
            // isOutsideCharacter, are left running.
            if (pair.Value.MovementController == null || pair.Value.AnimController == null ||
                pair.Value.CharacterAI == null || pair.Value.CharacterAI.isOutsideCharacter)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogFormat(
                        "Character {0} not has MovementController or AnimController or CharacterAI or isOutsideCharacter",
                        pair);
                }

                continue;
            }

            // AnimatorActivate(false) also completes any pending trigger animation.
            pair.Value.AnimController.AnimatorActivate(false);
            pair.Value.CharacterAI.Pause(true);
            pair.Value.MovementController.ResetMovement();
        }
    }

    /// <summary>
    /// Every live animator is switched back on. The AI is unpaused only while ActionManager reports
    /// no running action, so it stays paused during one.
    /// </summary>
    public void EnableCharacters()
    {
        var dictionary = GetAllCharacters();
        foreach (var pair in dictionary)
        {
            if (pair.Value == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogErrorFormat("Character {0} has in charactersList, but not been in the scene", pair);
                }

                continue;
            }

            if (pair.Value.AnimController != null)
            {
                pair.Value.AnimController.AnimatorActivate(true);
            }

            if (!MonoSingleton<ActionManager>.Instance.IsRunning && pair.Value.CharacterAI)
            {
                pair.Value.CharacterAI.Pause(false);
            }
        }
    }

    public void OnGameReset()
    {
    }

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
    }
}
