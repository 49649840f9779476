/*
 * Sends a named character walking toward a waypoint or position and ends the quest step at once,
 * without waiting for arrival. The waypoint name is resolved inside Start, so it reflects the maps
 * loaded when the step runs. If the character has no movement controller, it is removed from the
 * scene straight away. A forced finish stops the walk and removes the character after the current
 * frame.
 */
using System.Linq;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class GoToAndDeleteAction : ScActionBase
    {
        public string CharacterName;
        public float Speed;
        public string pointId;
        public Vector3 Target;
        MovementController _characterMoveController;
        
        public override void Start()
        {
            base.Start();
            // Uses the first map node whose name matches; if no node matches, Target keeps its
            // serialized value.
            if(!string.IsNullOrEmpty(pointId))
            {
                foreach(var point in PathfinderManager.Instance.waypointPathfinders)
                {
                    var node = point.Map.FirstOrDefault(x => x.nodeName == pointId);
                    if(node != null)
                    {
                        Target = node.position;
                        break;
                    }
                }
            }
                
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(CharacterName);

            // A missing character is logged with the quest id and the step ends, so the quest
            // continues without it.
            if (character == null)
            {
                Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}, Quest: {1}", CharacterName, ParentQuest.Id);
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;

            if (_characterMoveController == null)
            {
                Debug.LogErrorFormat( "ActionIdleEnable: do not found _characterMoveController. CharacterName {0}", CharacterName);
                DestroyObject();
                Finish();
                return;
            }

            // A look direction of -1 and the final true flag differ from GoToAction's arguments;
            // the walk keeps running after the Finish below.
            _characterMoveController.MoveToTarget(Target, Speed, -1, true);

            Finish();
        }

        public override void ForceFinish()
        {
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
            }

            // Removal is deferred to the end of the frame, after Stop and the base force-finish in
            // this same call.
            InvokeHelper.Invoke(DestroyObject, new WaitForEndOfFrame());
            base.ForceFinish();
        }

        public void DestroyObject()
        {
            MonoSingleton<GameController>.Instance.Characters.RemoveCharacterFromScene(CharacterName);
        }
    }
}
