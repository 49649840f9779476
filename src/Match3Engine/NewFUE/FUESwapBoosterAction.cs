/*
 * Tutorial step for the swap booster. SetSceneBeforAction turns off board colliders and hints.
 * PlayAction locks the booster buttons and, when booster buttons are hidden, tweens in the second
 * swap button. It then sets the swap booster count to exactly one and shows the mask, popup and
 * items. Finally it unlocks only the swap buttons, and a click on the subscribed button sets the
 * condition's isFinished and removes its own listener.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUESwapBoosterAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchSwapStepData data;
        [SerializeField]
        protected FUEWaitUntilButtonClickedCondition condition;

        public override void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;

            if(!HUDController.Instance.IsBoosterButtonsShown)
            {
                HUDController.Instance.DisableButtons();
            }
        }

        public override IEnumerator PlayAction()
        {
            // All booster buttons stay locked while the button tweens in and the booster count is
            // reset.
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.HammerBoosterButton2.Interactable = false;
            HUDController.Instance.SwapBoosterButton.Interactable = false;
            HUDController.Instance.SwapBoosterButton2.Interactable = false;

            if(!HUDController.Instance.IsBoosterButtonsShown)
            {
                HUDController.Instance.SwapBoosterButton2.Tween.ShowElement(UIAnimationMode.Default);
                // The rest of the step starts only after the show tween's full duration.
                yield return new WaitForSeconds(HUDController.Instance.SwapBoosterButton2.Tween.duration);
            }

            // Forces the swap count to exactly one: with 3 in stock, -3 then +1 leaves 1; with 0,
            // only +1 is applied.
            int boosterAmount = GameController.Instance.GetBoosterCount(BoosterType.Swap);

            if(boosterAmount > 0)
            {
                GameController.Instance.AddBooster(BoosterType.Swap, -boosterAmount); 
            }
            GameController.Instance.AddBooster(BoosterType.Swap, 1);

            yield return new WaitForSeconds(HUDController.Instance.BoosterPanelTrans.duration);

            float scale = data.GetScale();
            Vector2 position = data.GetPosition();

            ShowMask(data.maskProperties, position, 0, 1, 2 * scale, scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();

            // Assigned null first so the lambda can refer to itself and remove its own listener.
            // It removes from both swap buttons because only one of them was subscribed, depending
            // on the check below.
            UnityAction clickEvent = null;
            clickEvent = () =>
            {
                condition.isFinished = true;
                // Clicking also makes the hammer button usable again, since it was locked above.
                HUDController.Instance.HammerBoosterButton2.Interactable = true;
                HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.onClick.RemoveListener(clickEvent);
                HUDController.Instance.SwapBoosterButton2.uiButton.buttonRef.onClick.RemoveListener(clickEvent);
                clickEvent = null;
            };

            HUDController.Instance.EnableBoosterPanel();

            // These flags are set again after EnableBoosterPanel, so that only the two swap
            // buttons end up clickable.
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.HammerBoosterButton2.Interactable = false;
            HUDController.Instance.SwapBoosterButton.Interactable = true;
            HUDController.Instance.SwapBoosterButton2.Interactable = true;

            // Hidden booster buttons mean the second swap button was tweened in, so that button
            // gets the listener; otherwise the first swap button does.
            if(!HUDController.Instance.IsBoosterButtonsShown)
            {
                HUDController.Instance.SwapBoosterButton2.uiButton.buttonRef.onClick.AddListener(clickEvent);
            }
            else
            {
                HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.onClick.AddListener(clickEvent);
            }
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
    }
}
