/*
 * Tutorial step for the rainbow powerup. It frees the board until a rainbow exists and its chip
 * has a slot. It then picks the unlocked neighbour below, or else above, and limits swaps to that
 * pair. The mask is mirrored toward the neighbour, and the popup position depends on which half of
 * the field holds the slot. With no usable neighbour it turns all colliders back on and ends
 * without showing anything.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEUseEnergyAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESimpleWithAdditionalItemsStepData data;
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);
            // Waits until GetRainbowPowerup yields a rainbow, meaning the field's rainbow list has
            // at least one entry.
            yield return new WaitUntil(() => GetRainbowPowerup());
            SetAllColliders(false);

            Rainbow rainbow = GetRainbowPowerup();

            // Waits until the rainbow's chip has a parent slot before reading its position.
            yield return new WaitUntil(() => rainbow.GetChip().parentSlot);
            centerSlot = new SceneSlot(rainbow.GetChip().parentSlot.slot);
            nearSlot = null;

            // Prefers the bottom neighbour, and tries the top one only when bottom is missing or
            // locked. Left and right neighbours are never considered.
            if(centerSlot.Slot[Side.Bottom] && !FieldAssistant.main.IsSlotLocked(centerSlot.Slot[Side.Bottom]))
            {
                nearSlot = new SceneSlot(centerSlot.Slot[Side.Bottom]);
            }
            else if(centerSlot.Slot[Side.Top] && !FieldAssistant.main.IsSlotLocked(centerSlot.Slot[Side.Top]))
            {
                nearSlot = new SceneSlot(centerSlot.Slot[Side.Top]);
            }

            // For example, a rainbow whose bottom neighbour is locked and which has no top
            // neighbour ends the step here with the whole board clickable.
            if(nearSlot == null)
            {
                SetAllColliders(true);
                yield break;
            }

            HUDController.Instance.DisableButtons();
            centerSlot.Collider.enabled = false;
            nearSlot.Collider.enabled = false;

            Vector3 position = centerSlot.SlotWorldPosition;
            float scale = data.GetScale();
            // Copied so that setting mirrorY does not change the shared step data used on later
            // plays.
            FUEMaskProperties maskProperties = new FUEMaskProperties(data.maskProperties);

            // True when the neighbour's y is smaller, for example centre y 4 and neighbour y 3.
            maskProperties.mirrorY = centerSlot.Slot.y > nearSlot.Slot.y;
            ShowMask(maskProperties, position, 0, 1, 2 * scale, scale, 1);
            ShowAdditionalItems();

            // With fieldHeight 9, row 4 is below 4.5 and uses position 0, while row 5 uses
            // position 1.
            if(centerSlot.Slot.y < FieldAssistant.fieldHeight * 0.5f)
            {
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }
            else
            {
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey);
            }

            centerSlot.Collider.enabled = true;
            nearSlot.Collider.enabled = true;

            // Lets through only a swap between the chips currently in the two slots, in either
            // order; the chips are read again at each check.
            AnimationAssistant.main.SwapChecker = delegate (Chip a, Chip b)
            {
                return (a == centerSlot.Slot.GetChip() && b == nearSlot.Slot.GetChip())
                    || (b == centerSlot.Slot.GetChip() && a == nearSlot.Slot.GetChip());
            };
        }

        /// <summary>
        /// Places each item at the swap's UI centre, then shifts its anchored position by the
        /// matching offset (zero past the end of the list) and scales it by the slot scale.
        /// </summary>
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for(int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];
                Vector2 offsetPosition = Vector2.zero;

                if(i < data.additionalItemsOffset.Count)
                {
                    offsetPosition = data.additionalItemsOffset[i];
                }
                item.transform.position = GetCenterOfSwapUI();
                item.RectTransform.anchoredPosition += offsetPosition;
                item.transform.localScale = data.GetScale() * Vector3.one;
            }
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        /// <summary>
        /// Returns the first rainbow in the field's list, or null when the list is missing or
        /// empty.
        /// </summary>
        protected virtual Rainbow GetRainbowPowerup()
        {
            if(FieldAssistant.main.allRainbows != null && FieldAssistant.main.allRainbows.Count > 0)
            {
                return FieldAssistant.main.allRainbows[0];
            }
            return null;
        }
    }
}
