/*
 * Base class for steps that mark several board positions with copies of one item. Subclasses only
 * supply their step data through GetActionData. PlayAction disables buttons and colliders, casts
 * that data to FUESearchStepData, places the markers and shows the popup. baseStep has to be
 * assigned before ShowAdditionalItems runs, because the override reads it.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
	public abstract class FUEShowItemsAction : FUEAction
	{
		protected FUESearchStepData baseStep;

		[SerializeField] protected FUEWaitUntilClickCondition condition;

		protected FUEShowItemsAction()
		{
		}

		public override IEnumerator PlayAction()
		{
			MonoSingleton<HUDController>.Instance.DisableButtons();
			SetAllColliders(false);

			// The as cast gives null when a subclass's data is not a FUESearchStepData, and the
			// lines below would then throw.
			baseStep = GetActionData() as FUESearchStepData;

			ShowAdditionalItems();
			this.ShowPopup(baseStep.popupShownPositions[0], baseStep.popupHidePositions, baseStep.popupTextKey);
			yield break;
		}

		protected override void ShowAdditionalItems()
		{
			// Only the first configured item is used as a template, with one copy per position. An
			// empty item list places nothing.
			if (baseStep.additionalItems.Count > 0)
            {
                var additionalItem = baseStep.additionalItems[0];
                List<Vector2> positions = baseStep.GetPositions();
                for (int i = 0; i < positions.Count; i++)
                {
                    var item = additionalItem.CreateItem();
                    additionalItems.Add(item);

                    // Converts each position from field world space to screen space, then to UI
                    // world space. With no UI camera, the screen point is used directly.
                    var screenPos = FieldCamera.WorldToScreenPoint(positions[i]);
                    var uiCamera = UIMainController.Instance.GetUICamera();
                    var uiPos = uiCamera != null ? uiCamera.ScreenToWorldPoint(screenPos) : screenPos;
                    item.transform.position = uiPos;

                    // Every copy gets the same rotation and pivot from the step data.
                    item.transform.localEulerAngles = baseStep.arrowRotation;
                    item.GetComponent<RectTransform>().pivot = baseStep.arrowPivot;
                }
            }
		}

		public override FUECondition GetActionFinishCondition()
		{
			return this.condition;
		}
	}
}
