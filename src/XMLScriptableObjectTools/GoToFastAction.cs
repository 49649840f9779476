/*
 * Walks a named character to a target point at a configurable speed and finishes when it stops.
 * GetAction can resolve pointId to a waypoint position and returns this same instance. Start
 * begins the move with the speed override enabled, Update polls until movement ends, and Finish
 * stops the character and clears the override.
 */
using System.Linq;
using CharacterSystem;
using UnityEngine;
using XMLScriptableObjectTools;

namespace XMLScriptableObjectTools
{
    public class GoToFastAction : ScActionBase
    {
        public string characterName = "Alice";
        public Vector3 target;
        public int directionToLookAfter;
        public float speed = 2f;
        public string pointId;
        private MovementController _characterMoveController;

        /// <summary>
        /// Searches each waypoint pathfinder's Map in order and takes the first node whose nodeName
        /// equals pointId. If pointId is empty or no node matches, target keeps its configured
        /// value.
        /// </summary>
        public override ScActionBase GetAction(Assets.Scripts.Quests.Quest ParentQuest)
        {
            base.Start();
            if (!string.IsNullOrEmpty(pointId))
            {
                foreach (WaypointPathfinder waypointPathfinder in PathfinderManager.Instance.waypointPathfinders)
                {
                    var node = waypointPathfinder.Map.FirstOrDefault(x => x.nodeName == pointId);
                    if (node != default(WaypointNode))
                    {
                        target = node.position;
                        break;
                    }
                }
            }
            this.ParentQuest = ParentQuest;
            return this;
        }

        /// <summary>
        /// A missing character ends the action at once; a character without a MovementController is
        /// finished by the next Update.
        /// </summary>
        public override void Start()
        {
            base.Start();
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(characterName);
            if (character == null)
            {
                Finish();
                return;
            }
            _characterMoveController = character.MovementController;
            if (_characterMoveController != null)
            {
                _characterMoveController.ChangeSpeed = true;
                _characterMoveController.MoveToTarget(target, speed, directionToLookAfter, false);
            }
        }

        /// <summary>
        /// Stops movement and resets ChangeSpeed before the base finish logic runs.
        /// </summary>
        public override void Finish()
        {
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
                _characterMoveController.ChangeSpeed = false;
            }
            base.Finish();
        }

        public override void Update()
        {
            // If we don't have a movement controller or the character has stopped moving, we're done.
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }
    }
}
