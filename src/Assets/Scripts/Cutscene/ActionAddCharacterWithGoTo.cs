/*
 * Cutscene action that places a named character. If a character with that name already exists, it
 * is teleported to characterPosition unless it is already within 15 units of gotoPosition.
 * Otherwise a new one is spawned at characterPosition, facing 180 degrees, with its AI paused or
 * running per AIEnabled, and added to the storage cache. Start does this and finishes at once;
 * ForceFinish also does it.
 */
using Assets.Scripts.Core;
using CharacterSystem;
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionAddCharacterWithGoTo : ActionBase
    {
        public string characterPrefabName;

        public string characterName;

        public Vector3 characterPosition;

        public Vector3 gotoPosition;

        public bool AIEnabled;

        /// <summary>
        /// Radius around gotoPosition inside which an existing character is left where it is.
        /// </summary>
        private int _distForSpam = 15;

        public override void Start()
        {
            base.Start();
            AddCharacterWithGoTo();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            AddCharacterWithGoTo();
        }

        private void AddCharacterWithGoTo()
        {
            BaseCharacter characterByName = GameController.Instance.Characters.GetCharacterByName(characterName);
            if (characterByName != null)
            {
                float distance = Vector3.Distance(characterByName.GetPosition(), gotoPosition);

                // Distance is never negative, so only the upper bound matters: at 10 the character
                // stays put, while at 20 it is moved back to characterPosition.
                if (distance >= 0f && distance < _distForSpam)
                {
                    return;
                }
                characterByName.SetPosition(characterPosition);
                return;
            }

            // The prefab name falls back to characterName when characterPrefabName is null or
            // empty.
            characterByName = GameController.Instance.Characters.CreateCharacterInScene((String.IsNullOrEmpty(characterPrefabName)) ? characterName : characterPrefabName, characterPosition, new Vector3(0f, 180f, 0f), true, string.Empty);

            if (characterByName != null)
            {
                MainCharacterAI characterAI = characterByName.CharacterAI;
                if (characterAI != null)
                {
                    // Pause(true) when AIEnabled is false, so a spawned character stays idle
                    // unless enabled.
                    characterAI.Pause(!AIEnabled);
                }

                StorageController.Instance.AddCharactersInCache(characterByName);
            }
        }
    }
}
