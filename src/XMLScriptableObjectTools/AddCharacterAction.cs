/*
 * Spawns a character when the scripted step starts or is force-finished, and can place it at a
 * named waypoint. After spawning it sets the AI pause state and adds the character to the storage
 * cache. Start finishes the step as soon as the character is spawned. ForceFinish spawns only
 * after the base force-finish has run.
 */
using UnityEngine;
using Assets.Scripts.Core;
using CharacterSystem;
using System.Linq;

namespace XMLScriptableObjectTools
{
    public class AddCharacterAction : ScActionBase
    {
        public string characterPrefabName;
        public string characterName;
        public string characterSkin;
        public Vector3 characterPosition;
        public string pointId;
        public bool AIEnabled;

        public AddCharacterAction()
        {

        }

        public override void Start()
        {
            base.Start();
            AddCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            AddCharacter();
        }

        private void AddCharacter()
        {
            // With no prefab name set, the character name is used as the resource to spawn.
            string resource = characterPrefabName;
            if (string.IsNullOrEmpty(characterPrefabName))
                resource = characterName;

            // The first pathfinder whose map has a node with this name supplies the position. The
            // field itself is overwritten, so later calls reuse that position. If no node matches,
            // the configured characterPosition stays.
            if (!string.IsNullOrEmpty(pointId))
            {
               foreach(var waypoint in PathfinderManager.Instance.waypointPathfinders)
               {
                    WaypointNode node = waypoint.Map.FirstOrDefault(x => x.nodeName == pointId);
                    if (node != null)
                    {
                        characterPosition = node.position;
                        break;
                    }
               }
            }

            // The character always faces 180 degrees around Y; AIEnabled and the skin go to the
            // factory as given.
            BaseCharacter scriptedCharacter = GameController.Instance.Characters.CreateCharacterInScene(resource, characterPosition, new Vector3(0f, 180f, 0f), AIEnabled, characterSkin);
            // If spawning fails, nothing is paused or cached.
            if (scriptedCharacter == null)
            {
                return;
            }

            MainCharacterAI characterAI = scriptedCharacter.CharacterAI;
            if (characterAI != null)
            {
                // The AI is paused exactly when AIEnabled is false.
                characterAI.Pause(!AIEnabled);
            }

            StorageController.Instance.AddCharactersInCache(scriptedCharacter);
        }
    }
}
