/*
 * Tutorial step for the rake booster. Colliders and hints are turned off before the step.
 * PlayAction then gives colliders only to the available slots, disables the HUD buttons, and shows
 * the popup, the mask and the items around the centre slot. The step finishes once the rake
 * booster's stock drops below its starting count.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEUseRakeAction : FUEBaseSlotAction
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
            InitSlots();
            HUDController.Instance.DisableButtons();
            SetAllColliders(false);
            SetAvailColliders(true);

            float scale = data.GetScale();

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask(data.maskProperties, centerSlot.SlotWorldPosition, 0, 1, scale, scale, 1);
            ShowAdditionalItems();
            yield break;
        }

        /// <summary>
        /// After the base version runs, each item goes to the centre slot's UI position, is sized
        /// by the slot scale and is set to zero rotation.
        /// </summary>
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for(int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                item.transform.position = centerSlot.SlotPositionUI;
                item.transform.localScale = data.GetScale() * Vector3.one;
                item.transform.localEulerAngles = Vector3.zero;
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
