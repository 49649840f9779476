/*
 * Tutorial step that highlights the moves counter. It disables the HUD buttons, draws the mask at
 * the data position, and shows the popup at its first shown position along with the extra items.
 * The coroutine ends at once, and the step finishes through its click condition.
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
    public class FUEMovesCountAction : FUEShowUIAction
    {
        [SerializeField] protected FUESearchMovesCountStepData data;
        [SerializeField] protected FUEWaitUntilClickCondition condition;

        public FUEMovesCountAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            MonoSingleton<HUDController>.Instance.DisableButtons();

            Vector2 position = this.data.GetPosition();
            float scale = this.data.GetScale();

            // Uses scale directly for both sizes, without the doubling the booster and energy
            // steps apply, and passes 1 rather than 0 as the third argument.
            this.ShowMask(data.maskProperties, position, 1f, 1f, scale, scale, 1f);
            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowAdditionalItems();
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
    }
}
