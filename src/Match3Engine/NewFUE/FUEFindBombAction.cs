/*
 * Tutorial step that waits for a bomb with a given radius and chip id to be on the board and then
 * highlights it. The opening loop waits for the bomb, then for the session to allow waiting, then
 * for play to be running. If play was paused, the loop starts over. It also waits while inTask is
 * set. After the loop it disables all colliders and wraps the bomb's slot. It shows the mask and a
 * popup whose position depends on the bomb's row. Finally it re-enables only that slot's collider.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEFindBombAction : FUEPowerupAction
    {
        [SerializeField] protected FUESearchByChipStepData data;
        /// <summary>
        /// Radius a bomb must have to match, compared together with data.idChip.
        /// </summary>
        public int bombRadius;
        [SerializeField] protected FUEWaitUntilMoveCondition condition;

        /// <summary>
        /// Set once the highlight begins; the wait loop holds while it is true.
        /// </summary>
        protected bool inTask;

        public FUEFindBombAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            // Every pass checks each condition again, because board and session state can change
            // during the earlier waits.
            while (true)
            {
                if (!this.GetPumpkinPowerup())
                {
                    yield return new WaitUntil(() => this.GetPumpkinPowerup());
                }

                yield return new WaitUntil(() => SessionAssistant.main.CanIWait());

                if (!SessionAssistant.main.isPlaying)
                {
                    yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
                    continue;
                }

                // The loop exits only when inTask is false; otherwise it waits for inTask to clear
                // and checks everything again.
                if (!inTask) break;
                yield return new WaitWhile(() => inTask);
            }


            this.inTask = true;
            this.SetAllColliders(false);

            var pumpkin = GetPumpkinPowerup();
            // Looks up the bomb again, since it may have left the board after the loop. The
            // assignment inside the lambda keeps the bomb that was found.
            yield return new WaitUntil(() => (pumpkin = GetPumpkinPowerup()));

            this.centerSlot = new SceneSlot(pumpkin.GetChip().parentSlot.slot);

            Vector3 position = centerSlot.SlotWorldPosition;
            float scale = this.data.GetScale();
            this.ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            // Rows in the lower half use popup position 1 and the rest use position 0. For
            // example, with a field height of 8, rows 0 to 3 use position 1.
            if (this.centerSlot.Slot && this.centerSlot.Slot.y < FieldAssistant.fieldHeight/2)
            {
                this.ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey);
            }
            else
            {
                this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }

            // All colliders were turned off above, so only the bomb's slot now takes input.
            this.centerSlot.Collider.enabled = true;
        }

        public override FUEBaseStepData GetActionData()
        {
            return this.data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return this.condition;
        }

        /// <summary>
        /// Walks the cached Bomb items and returns the first one whose radius and chip id both
        /// match. Returns null when there is no cache or no match.
        /// </summary>
        protected virtual Bomb GetPumpkinPowerup()
        {
            List<MonoBehaviour> bombs = FieldAssistant.main.GetCachedItems(typeof(Bomb));
            if (bombs == null)
            {
                return null;
            }
            foreach(Bomb bomb in bombs)
            {
                if(bomb.Radius == bombRadius && bomb.GetChip().id == data.idChip)
                {
                    return bomb;
                }
            }
            return null;
        }
    }
}
