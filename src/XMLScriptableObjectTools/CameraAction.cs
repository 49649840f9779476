/*
 * Freezes the main camera and moves it either to follow a named character or toward a fixed ground
 * point. The step finishes once the camera is no longer moving toward a target. Finish unfreezes
 * the camera, and when DetachCamera is set it first resets the camera target at high priority.
 */
using CharacterSystem;
using UnityEngine;
using DG.Tweening;

namespace XMLScriptableObjectTools
{
    public class CameraAction : ScActionBase
    {
        public Vector2 Target;
        public string CharacterToFollow;
        public bool DetachCamera;
        public float Time;

        private CameraController _cameraController;

        public CameraAction()
        {
        }

        public override void Start()
        {
            base.Start();
            _cameraController = GameController.Instance.GetMainCamera();
            _cameraController.IsFreezed = true;
            // With DetachCamera set, no move is issued. Update then finishes as soon as the camera
            // reports it is not moving.
            if (!DetachCamera)
            {
                if (!string.IsNullOrEmpty(CharacterToFollow))
                {
                    BaseCharacter character = GameController.Instance.Characters.GetCharacterByName(CharacterToFollow);
                    // Unity's object truthiness check is used here. If no character has this name,
                    // no target is set and the camera is not moved.
                    if (character)
                    {
                        _cameraController.SetTargetTransform(character.transform, _cameraController.CutsceneLerpValue, CameraController.CommandPriority.Default);
                    }
                }
                else
                {
                    // The 2D target maps x to world x and y to world z, with height 0. For
                    // example, Target (5, 8) becomes (5, 0, 8).
                    _cameraController.MoveCameraByTargetPosition(new Vector3(Target.x, 0, Target.y), _cameraController.CutsceneLerpValue, CameraController.CommandPriority.Default);
                }
            }
        }

        public override void Finish()
        {
            base.Finish();
            
            if (DetachCamera)
            {
                _cameraController.ResetTargetTransform(CameraController.CommandPriority.High);
            }

            _cameraController.IsFreezed = false;
        }
        
        public override void ForceFinish()
        {
            base.ForceFinish();
            // This is guarded because ForceFinish may run without Start having fetched the camera.
            // It only unfreezes and does not reset the target.
            if (_cameraController)
            {
                _cameraController.IsFreezed = false;
            }
        }

        public override void Update()
        {
            if (!_cameraController.IsMovingToTarget)
            {
                Finish();
            }
        }
    }
}
