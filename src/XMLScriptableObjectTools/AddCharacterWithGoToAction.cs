/*
 * Makes sure a named character exists and then sends it walking to gotoPosition. If the character
 * already exists, it is teleported back to characterPosition before walking. If not, it is spawned
 * there with AI on and then paused when AIEnabled is false. Start finishes the step right away,
 * and ForceFinish repeats the same work after the base force-finish.
 */
using Assets.Scripts.Core;
using CharacterSystem;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AddCharacterWithGoToAction : ScActionBase
    {
        public string characterPrefabName;
        public string characterName;
        public Vector3 characterPosition;
        public Vector3 gotoPosition;
        public bool AIEnabled;
        /// <summary>
        /// Distance in world units within which an existing character counts as already at the
        /// destination.
        /// </summary>
        private int _distForSpam = 15;

        public AddCharacterWithGoToAction()
        {

        }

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
            BaseCharacter character = GameController.Instance.Characters.GetCharacterByName(characterName);
            if (character != null)
            {
                // If the character is already close to the target, nothing happens at all. For
                // example, at distance 10 it returns. At distance 20 it is moved to
                // characterPosition and then walks to gotoPosition.
                float distance = Vector3.Distance(character.GetPosition(), gotoPosition);
                if (distance >= 0 && distance < _distForSpam)
                    return;
                character.SetPosition(characterPosition);
            }
            else
            {
                // The prefab name is preferred over the character name. The skin is empty, and AI
                // starts enabled so that the pause below can decide its state.
                BaseCharacter scriptedCharacter = GameController.Instance.Characters.CreateCharacterInScene(!string.IsNullOrEmpty(characterPrefabName) ? characterPrefabName : characterName, characterPosition, new Vector3(0f, 180f, 0f), true, string.Empty);
                if (scriptedCharacter == null)
                {
                    return;
                }

                character = scriptedCharacter;

                MainCharacterAI characterAI = scriptedCharacter.CharacterAI;
                if (characterAI != null)
                {
                    characterAI.Pause(!AIEnabled);
                }

                StorageController.Instance.AddCharactersInCache(scriptedCharacter);
            }

            // At the go-to actions' default speed.
            character.MovementController.MoveToTarget(gotoPosition, 2f);
        }
    }
}
