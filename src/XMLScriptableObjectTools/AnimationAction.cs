/*
 * Plays a trigger animation on a named character. If no character has that name, it plays on every
 * animation object with that name instead. Update finishes the step when the character's animation
 * ends, or when every animation object's animation has ended. With DoNotWaitForFinish, Start
 * finishes the step immediately after starting the animations.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AnimationAction : ScActionBase
    {
        public string CharacterName;
        public string Animation;
        public int DirectionToLook;
        public bool PlayInReverse;

        private BaseCharacter character;
        private List<AnimationObject> animationObjects;

        public AnimationAction()
        {

        }

        public override void Start()
        {
            base.Start();

            // Characters take priority: animation objects are searched only when no character has
            // this name.
            character = GameController.Instance.Characters.GetCharacterByName(CharacterName);

            if (character != null)
            {
                character.MovementController.SetDirection(DirectionToLook);
                character.AnimController.PlayTriggerAnimation(Animation, PlayInReverse);
            }
            else
            {
                // The empty list is replaced at once by the lookup result.
                animationObjects =  new List<AnimationObject>();
                animationObjects = GameController.Instance.GetAnimationObjectByName(CharacterName);
                if (animationObjects != null && animationObjects.Count > 0)
                {
                    foreach (var animObject in animationObjects)
                    {
                        animObject.MovementController.SetDirection(DirectionToLook);
                        animObject.AnimController.PlayTriggerAnimation(Animation, PlayInReverse);
                    }
                }
                else{
                    // When nothing matches the name, the step ends immediately.
                    Finish();
                }
                   
            }

            // Starting the animations does not depend on this flag; it only skips the waiting in
            // Update.
            if (DoNotWaitForFinish)
                Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }
        
        public override void Update()
      
        {
            if (character != null)
            {
              
                if (character.AnimController.isSetAnimationEnd)
                {
                    Finish();
                }
            }
            else
            {
                // An empty list never finishes from Update. In that case Finish has already been
                // called in Start.
                if (animationObjects.Count > 0)
                {
                    foreach (var animObject in animationObjects)
                    {
                        // Objects without an animation controller are not waited on. Any single
                        // running animation keeps the step going for another frame.
                        if (animObject.AnimController != null && !animObject.AnimController.isSetAnimationEnd)
                        {
                            return;
                        }
                    }
                    Finish();
                    
                }

            }
        }
    }
}
