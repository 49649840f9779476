/*
 * Tutorial step that highlights one board slot at grid coordinates from the step data. It disables
 * the HUD buttons, finds the slot and wraps it as the center slot, then shows the mask and popup
 * there. If no slot matches, nothing is shown, and the step still finishes through its click
 * condition.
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
	public class FUEShowItemAtPositionAction : FUEPowerupAction
	{
		[SerializeField] protected FUESearchSlotItemStepData data;
		[SerializeField] protected FUEWaitUntilClickCondition condition;

		public FUEShowItemAtPositionAction()
		{
		}

		public override IEnumerator PlayAction()
		{
            MonoSingleton<HUDController>.Instance.DisableButtons();

            float scale = data.GetScale();

			Vector2 slotPosition = data.GetPosition();

            // Same matching as the slot base's FindSlot, so the position's components must be
            // whole numbers.
            var slot = FieldAssistant.main.allSlots.Find(x => x.x == slotPosition.x && x.y == slotPosition.y);

            if (slot)
            {
                // Only centerSlot is set; nearSlot stays null, so the inherited midpoint helpers
                // cannot be used here.
                this.centerSlot = new SceneSlot(slot);

                this.ShowMask(data.maskProperties, centerSlot.SlotWorldPosition, 0f, 1f, 2f * scale, scale, 1f);
                this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }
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
