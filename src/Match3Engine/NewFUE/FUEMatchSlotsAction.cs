/*
 * Tutorial step that guides the player to one particular swap. InitSlots resolves the slots, all
 * colliders except the allowed slots are turned off, and double tap is locked on the two main
 * slots. A SwapChecker installed on AnimationAssistant then allows a swap only between chips
 * sitting in allowed slots. Extra items are placed at the UI midpoint of the swap, plus an offset
 * for each item.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEMatchSlotsAction : FUEBaseSlotAction
    {
        [SerializeField] protected FUEWaitUntilMoveCondition condition;

        public FUEMatchSlotsAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            // Must run first: every call below reads centerSlot, nearSlot or availSlots.
            InitSlots();

            // All colliders go off before the allowed ones come back on; the reverse order would
            // leave none enabled.
            SetAllColliders(false);
            SetAvailColliders(true);
            MonoSingleton<HUDController>.Instance.DisableButtons();

            float scale = data.GetScale();
            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowMask(data.maskProperties, centerSlot.SlotWorldPosition, 0f, 1f, scale, scale, 1f);
            this.ShowAdditionalItems();

            // Double tap stays locked on both main slots until the checker first accepts a swap.
            this.centerSlot.Slot.lockDoubleTap = true;
            this.nearSlot.Slot.lockDoubleTap = true;

            // For each chip, the checker looks for an allowed slot that holds it. If chips A and B
            // are both in allowed slots, the swap passes and double tap is unlocked. Swapping A
            // with a chip outside those slots returns false. The checker stays installed after the
            // coroutine ends.
            AnimationAssistant.main.SwapChecker = (a, b) =>
            {
                SceneSlot availA = availSlots.Find(x => x.Slot.GetChip() == a);
                SceneSlot availB = availSlots.Find(x => x.Slot.GetChip() == b);

                if (availA != null && availB != null)
                {
                    this.centerSlot.Slot.lockDoubleTap = false;
                    this.nearSlot.Slot.lockDoubleTap = false;
                    return availA.Slot && availB.Slot;
                }
                else
                {
                    return false;
                }
            };
            yield break;
        }

        public override FUEBaseStepData GetActionData()
        {
            return this.data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return this.condition;
        }

        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            // Offsets are matched by index, and items past the end of the offset list get none.
            // For example, with 3 items and 2 offsets, the third item sits exactly at the
            // midpoint.
            for (var i = 0; i < additionalItems.Count; i++)
            {
                var item = additionalItems[i];
                Vector2 posOffset = Vector2.zero;
                if(i < data.additionalItemsOffset.Count)
                {
                    posOffset = data.additionalItemsOffset[i];
                }

                // Position is set in world space first, then shifted in anchored space, then scale
                // is reset to one.
                item.transform.position = GetCenterOfSwapUI();
                item.RectTransform.anchoredPosition += posOffset;
                item.transform.localScale = Vector3.one;
            }
        }
    }
}
