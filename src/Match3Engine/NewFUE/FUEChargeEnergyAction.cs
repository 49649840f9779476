/*
 * Energy-bar step that does not wait for energy to be collected. It disables the HUD buttons,
 * pauses 0.7 seconds and then shows the mask and popup over the energy bar. It reuses the data and
 * finish condition it inherits.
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
    public class FUEChargeEnergyAction : FUEEnergyBarAction
    {
        public FUEChargeEnergyAction()
        {
        }

        public override IEnumerator PlayAction()
        {
            MonoSingleton<HUDController>.Instance.DisableButtons();
            yield return new WaitForSeconds(0.7f);

            // The matching counter is raised while the popup is open. The popup's onClose lowers
            // it once and then clears its own reference. Assigning onClose replaces any earlier
            // handler.
            SessionAssistant.main.matching++;

            Vector2 position = data.GetPosition();
            float scale = this.data.GetScale();
            this.ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowAdditionalItems();

            UnityAction onClick = null;
            onClick = () => { SessionAssistant.main.matching--; onClick = null; };
            FUEController.fueInProgress.popup.onClose = onClick;
        }

    }
}
