/*
 * Tutorial step that opens the booster panel and sets the hammer count to exactly three. It then
 * highlights the panel with a mask, a popup and extra items. The step finishes when the panel
 * button is clicked. The click handler sets the finish condition's flag and then detaches itself,
 * so later clicks leave the condition alone.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEBoosterPanelAction : FUEShowUIAction
    {
        [SerializeField] protected FUESearchBoosterPanelStepData data;
        [SerializeField] protected FUEWaitUntilButtonClickedCondition condition;

        public FUEBoosterPanelAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            MonoSingleton<HUDController>.Instance.EnableBoosterPanel();

            // Subtracting the current stock before adding 3 makes the final count 3 whatever was
            // there, e.g. 5 becomes 0 and then 3.
            int hammersAmount = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer);
            if (hammersAmount > 0)
            {
                MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, -hammersAmount);
            }
            MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, 3);

            float scale = this.data.GetScale();

            var position = this.data.GetPosition();
            this.ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowAdditionalItems();

            UnityAction clickEvent = null;
            // The variable is declared as null first so the lambda can refer to itself and remove
            // its own listener after the first click.
            clickEvent = () => { this.condition.isFinished = true; MonoSingleton<HUDController>.Instance.BoosterPanelButton.onClick.RemoveListener(clickEvent); clickEvent = null; };
            MonoSingleton<HUDController>.Instance.BoosterPanelButton.onClick.AddListener(clickEvent);
            // The coroutine ends at once; completion comes from the click flag, not from this
            // coroutine.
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
