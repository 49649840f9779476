/*
 * Tutorial step for the swap booster on the board. It turns off the booster's own needMask flag
 * during the step and sets it again in SetSceneDefault. Like the rake step, it gives colliders
 * only to the available slots and shows the popup, mask and items around the centre slot. It
 * finishes when the swap booster's stock drops.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEUseSwapAction : FUEBaseSlotAction
    {
        [SerializeField]
        protected FUEWaitUntilBoosterWasteCondition condition;

        public override void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;
        }

        public override IEnumerator PlayAction()
        {
            SessionAssistant.main.GetComponent<BoosterSwap>().needMask = false;
            InitSlots();
            SetAllColliders(false);
            SetAvailColliders(true);

            float scale = data.GetScale();

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask(data.maskProperties, centerSlot.SlotWorldPosition, 0, 1, scale, scale, 1);
            ShowAdditionalItems();
            yield break;
        }

        /// <summary>
        /// Not an iterator itself, so needMask is set back to true as soon as this is called,
        /// before the returned base coroutine advances.
        /// </summary>
        public override IEnumerator SetSceneDefault(float delay)
        {
            SessionAssistant.main.GetComponent<BoosterSwap>().needMask = true;
            return base.SetSceneDefault(delay);
        }

        /// <summary>
        /// Each item goes to the swap's UI centre and then shifts by its offset. For example,
        /// offset (0, 50) adds 50 to the anchored y, and a third item with only two offsets gets
        /// none.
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
    }
}
