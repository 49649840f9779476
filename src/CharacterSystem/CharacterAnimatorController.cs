/*
 * Drives a character's Animator from its MovementController and tracks animation parameters for
 * other code. Each frame the current movement speed goes into the "forward" float. Bool animations
 * record which parameter is on. A trigger raises a wait flag that AnimationEnd clears, and
 * clearing it sets the public isSetAnimationEnd. Parameter names the Animator lacks are ignored,
 * and a missing trigger counts as already finished.
 */
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace CharacterSystem
{
    [RequireComponent(typeof(MovementController))]
    public class CharacterAnimatorController : MonoBehaviour
    {
        public Vector3 moveVector;
        public float magnitude;

        private Animator _animator;
        private MovementController _movementAgent;
        private bool _isWaitEndAnimation;
        private bool _canAnim;
        private bool _isBoolAnim;
        private string _currentBoolParameter;
        private string _forward = "forward";

        public float horizontalAngle;
        public Vector2 directAgent;
        public float cameraLerpValue = 3.0f;
        public bool isSetAnimationEnd;

        public string GetCurrentBoolParameter()
        {
            return _currentBoolParameter;
        }

        private void Awake()
        {
            _movementAgent = GetComponent<MovementController>();
            // Falls back to an Animator elsewhere in the root's hierarchy when this object has
            // none.
            _animator = (GetComponent<Animator>() ?? transform.root.GetComponentInChildren<Animator>());
            _canAnim = (_movementAgent != null) && (_animator != null);
        }

        public void Update()
        {
            if (_canAnim)
            {
                _animator.SetFloat(_forward, _movementAgent.GetCurrentSpeed());
            }
        }

        public void PlayBoolAnimation(string animName, bool isPlay)
        {
            if (_animator.parameters.Any(param => param.name == animName))
            {
                _animator.SetBool(animName, isPlay);
                // Clearing first means turning a bool off leaves no current parameter, while
                // turning one on, e.g. "sit" with true, records "sit".
                _currentBoolParameter = string.Empty;
                if (isPlay)
                {
                    _currentBoolParameter = animName;
                }
            }
        }

        public void PlayTriggerAnimation(string animName, bool reverse = false)
        {
            if (_animator.parameters.Any(param => param.name == animName))
            {
                // Holds isSetAnimationEnd false until AnimationEnd runs; a trigger also drops any
                // recorded bool parameter.
                _isWaitEndAnimation = true;
                isSetAnimationEnd = false;
                _animator.SetTrigger(animName);
                _currentBoolParameter = string.Empty;
            }
            else
            {
                // An unknown trigger reads as finished at once through isSetAnimationEnd.
                isSetAnimationEnd = true;
            }
        }

        public void AnimationEnd()
        {
            // Acts only after a trigger set the wait flag, so calls without a pending trigger
            // change nothing.
            if (_isWaitEndAnimation)
            {
                _isWaitEndAnimation = false;
                isSetAnimationEnd = true;
            }
        }

        public void AnimatorActivate(bool enable)
        {
            if (_animator == null)
            {
                return;
            }
            _animator.enabled = enable;
            // Switching the Animator either way also completes any pending trigger.
            AnimationEnd();
        }

        public void PlaySoundFromAnim(string clipName)
        {
            // Loads the clip by name from the "audioresources" bundle and plays it at volume 1; if
            // no clip is found, nothing plays.
            var audioClip = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<AudioClip>("audioresources", clipName, true);
            if (audioClip)
            {
                MonoSingleton<AudioManager>.Instance.PlayUISound(audioClip, 1f);
            }
        }
    }
}
