/*
 * Walks a named character to a waypoint or a fixed position and keeps the quest step running until
 * the walk ends. GetAction resolves the waypoint when the step is built. Start begins the move,
 * Update polls the movement controller each frame, and Finish stops the controller before handing
 * control back to the base step.
 */
using System.Linq;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class GoToAction : ScActionBase
    {
        public string characterName = "Alice";
        public float speed = 2f;
        public int directionToLookAfter;
        /// <summary>
        /// When set, this waypoint name replaces target; when empty or not found, the serialized
        /// target is used as is.
        /// </summary>
        public string pointId;
        public Vector3 target;
        MovementController _characterMoveController;

        /// <summary>
        /// Searches every pathfinder's map in order, and the first node whose name equals pointId
        /// wins, so a name that appears in two maps resolves to the first map's node.
        /// </summary>
        public override ScActionBase GetAction(Assets.Scripts.Quests.Quest ParentQuest)
        {
            base.Start();
            if(!string.IsNullOrEmpty(pointId))
            {
                foreach(var point in PathfinderManager.Instance.waypointPathfinders)
                {
                    var node = point.Map.FirstOrDefault(x => x.nodeName == pointId);
                    if(node != null)
                    {
                        target = node.position;
                        break;
                    }
                }
            }
                
            this.ParentQuest = ParentQuest;
            return this;
        }

        public override void Start()
        {
            base.Start();

            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(characterName);
            // A missing character ends the step at once, so the quest does not stall waiting for a
            // walk that never starts.
            if (character == null)
            {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;
            // The false flag is the argument GoToAndDeleteAction passes as true; here the
            // character stays in the scene after arriving.
            _characterMoveController.MoveToTarget(target, speed, directionToLookAfter, false);
        }

        public override void Finish()
        {
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
            }

            base.Finish();
        }

        public override void Update()
        {
            // The step lasts exactly as long as the walk, and a null controller counts as
            // finished.
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }
    }
}
