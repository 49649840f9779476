/*
 * This action is never run itself. GetAction turns it into an AnimationAction, picking one
 * animation name at random from the list and copying the remaining settings across.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AnimationRandomAction : ScActionBase
    {
        public string CharacterName;
        public List<string> Animations = new List<string>();
        public int DirectionToLook;
        public bool PlayInReverse;

        public AnimationRandomAction()
        {
        }

        public override ScActionBase GetAction(Quest ParentQuest)
        {
            var anim = CreateInstance<AnimationAction>();

            anim.CharacterName = CharacterName;

            if (Animations.Count > 0)
            {
                // The integer overload of Random.Range excludes the maximum. With 3 names, the
                // index is 0, 1 or 2.
                int index = UnityEngine.Random.Range(0, Animations.Count);
                string animationName = Animations[index];
                // An empty picked name, or an empty list, leaves the new action's Animation at its
                // default.
                if (!string.IsNullOrEmpty(animationName))
                {
                    anim.Animation = animationName;
                }
            }

            anim.DirectionToLook = DirectionToLook;
            anim.PlayInReverse = PlayInReverse;

            // The wait setting and the parent quest are carried over, so the new action behaves as
            // if it had been configured directly.
            anim.DoNotWaitForFinish = DoNotWaitForFinish;

            anim.ParentQuest = ParentQuest;

            return anim;
        }
    }
}
