/*
 * Shows a task panel tutorial step by disabling HUD buttons and drawing a mask, popup and extra
 * items from serialized data; the serialized condition is handed out as the finish condition.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUETaskPanelAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchTaskPanelStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.Instance.DisableButtons();
            Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale, scale, 1);
            // Only the first shown position is used, so that list must be non-empty.
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();
            // Ends at once without waiting for any click.
            yield break;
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
