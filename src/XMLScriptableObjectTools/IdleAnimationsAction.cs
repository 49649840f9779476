/*
 * Instant action that edits a character's AI action stages: it adds each ToAdd name, then removes
 * each ToRemove name, and finishes without being waited on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class IdleAnimationsAction : ScActionBase
    {
        public string Character;
        public List<string> ToAdd = new List<string>();
        public List<string> ToRemove = new List<string>();

        private float _endTime;

        public override void Start()
        {
            base.Start();
            DoNotWaitForFinish = true;
            var ai = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(Character).CharacterAI;

            // Removals run after additions, so a name in both lists is removed last.
            foreach (var aToAdd in ToAdd)
            {
                ai.AddActionStage(aToAdd, false);
            }
            foreach (var aToRemove in ToRemove)
            {
                ai.RemoveActionsStage(aToRemove);
            }

            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        /// <summary>
        /// Replays Start after the base force-finish, so the stage edits still apply when the
        /// action is skipped.
        /// </summary>
        public override void ForceFinish()
        {
            base.ForceFinish();
            Start();
        }
    }
}
