/*
 * Tutorial step that waits for the player to collect energy and then highlights the energy bar.
 * Colliders and HUD buttons are enabled first so a move can be made. The step then subscribes to
 * OnCollectEnergy, waits for the first event and unsubscribes. After that it locks the buttons and
 * shows the mask, popup and extra items. The matching counter stays raised until the popup closes.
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
    public class FUEEnergyBarAction : FUEShowUIAction
    {
        [SerializeField] protected FUESearchEnergyBarStepData data;
        [SerializeField] protected FUEWaitUntilClickCondition condition;

        public FUEEnergyBarAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            this.SetAllColliders(true);
            MonoSingleton<HUDController>.Instance.EnableButtons();

            bool collectedEnergy = false;
            // The delegate is kept in a variable so the same instance can be removed later. The
            // collected amount is ignored.
            var subscribe = new UnityAction<int>((int x) => { collectedEnergy = true; });
            SessionAssistant.logic.OnCollectEnergy += subscribe;
            yield return new WaitUntil(() => collectedEnergy);
            // Unsubscribing right after the first event keeps later collections from touching this
            // closed-over flag.
            SessionAssistant.logic.OnCollectEnergy -= subscribe;

            MonoSingleton<HUDController>.Instance.DisableButtons();

            Vector2 position = data.GetPosition();
            float scale = this.data.GetScale();
            this.ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowAdditionalItems();

            // Each increment is paired with one decrement in onClose. Assigning onClose replaces
            // any earlier handler on the popup.
            SessionAssistant.main.matching++;
            UnityAction onClick = null;
            onClick = () => { SessionAssistant.main.matching--; onClick = null; };
            FUEController.fueInProgress.popup.onClose = onClick;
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
