/*
 * Tutorial action that disables the HUD buttons, then shows the mask at the screen centre, sized
 * by the slot-based scale, and the popup at its first position. It finishes when the popup closes
 * or its click condition times out.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowItemsWithoutAdditionalItemsAction : FUEAction
    {
        [SerializeField]
        protected FUESimpleStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.Instance.DisableButtons();

            float scale = data.GetScale();
            // Integer division: a screen 1081 pixels wide gives an x of 540.
            Vector2 position = new Vector2(Screen.width / 2, Screen.height / 2);
            ShowMask(data.maskProperties, position, 0, 1, scale, scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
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
