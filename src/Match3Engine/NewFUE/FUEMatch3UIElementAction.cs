/*
 * Tutorial step that highlights a HUD element placed by the step data. It disables the HUD
 * buttons, draws the mask at the data position and shows the popup at its first shown position.
 * The coroutine ends at once, and the step finishes through its click condition.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEMatch3UIElementAction : FUEAction
    {
        [SerializeField] protected FUESearchUIElementStepData data;
        [SerializeField] protected FUEWaitUntilClickCondition condition;

        public FUEMatch3UIElementAction()
        {

        }

        public override FUEBaseStepData GetActionData()
        {
            return this.data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return this.condition;
        }

        public override IEnumerator PlayAction()
        {
            MonoSingleton<HUDController>.Instance.DisableButtons();

            float scale = this.data.GetScale();

            var position = this.data.GetPosition();
            // Passes scale in both size arguments, while the panel steps double the first one.
            this.ShowMask(data.maskProperties, position, 0f, 1f, scale, scale, 1f);

            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            yield break;
        }
    }
}
