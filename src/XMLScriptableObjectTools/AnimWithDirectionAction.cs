/*
 * Turns a named character to a direction and plays a trigger animation, optionally in reverse. The
 * step stays running until the character's animation controller reports that the animation has
 * ended. A character that cannot be found ends the step at once.
 */
using CharacterSystem;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AnimWithDirectionAction : ScActionBase
    {
        public string CharacterName;
        public int DirectionToLook;
        public string Animation;
        public bool PlayInReverse;

        private BaseCharacter character;

        public AnimWithDirectionAction()
        {
        }

        public override void Start()
        {
            base.Start();

            character = GameController.Instance.Characters.GetCharacterByName(CharacterName);
          
            // If there is no character, the step finishes here, so Update has nothing to wait on.
            if (character == null)
            {
                Finish();
                return;
            }

            character.MovementController.SetDirection(DirectionToLook);
            character.AnimController.PlayTriggerAnimation(Animation, PlayInReverse);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (character == null)
            {
                return;
            }

            // isSetAnimationEnd is polled each frame. The step finishes on the first frame it
            // reads true.
            if (character.AnimController.isSetAnimationEnd)
            {
                Finish();
            }
        }
    }
}
