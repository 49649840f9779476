/*
 * Tutorial step that teaches the hammer booster. The setup turns off board colliders and hints,
 * and turns off HUD buttons when the booster buttons are hidden. PlayAction first animates the
 * hammer button in if it is hidden and waits for the animation. It then sets the hammer count to
 * exactly one, makes the button interactable, and shows the mask, popup and extra items. Finally
 * it listens for a click on whichever hammer button is visible. The click marks the condition
 * finished and detaches the handler from both buttons.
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
    public class FUERakeBoosterAction : FUEShowUIAction
    {
        [SerializeField] protected FUESearchRakeStepData data;
        [SerializeField] protected FUEWaitUntilButtonClickedCondition condition;

        public FUERakeBoosterAction()
        {
        }

        public override void SetSceneBeforAction()
        {
            this.SetAllColliders(false);
            SessionAssistant.main.showHint = false;
            // HUD buttons are turned off only when the booster buttons are hidden; otherwise they
            // keep their current state.
            if (!MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown)
            {
                MonoSingleton<HUDController>.Instance.DisableButtons();
            }
        }

        public override IEnumerator PlayAction()
        {
            if (!MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown)
            {
                // Waiting the tween's duration lets the button finish appearing before the mask
                // and popup are placed over it.
                var animDur = MonoSingleton<HUDController>.Instance.HammerBoosterButton.Tween;
                animDur.ShowElement(UIAnimationMode.Default);
                yield return new WaitForSeconds(animDur.duration);
            }

            // Removing the current stock and adding 1 leaves exactly one hammer, e.g. 4 becomes 0
            // and then 1.
            int hammersAmount = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer);
            if (hammersAmount > 0)
            {
                MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, -hammersAmount);
            }
            MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, 1);

            MonoSingleton<HUDController>.Instance.HammerBoosterButton.Interactable = true;

            float scale = this.data.GetScale();

            var position = this.data.GetPosition();
            this.ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            this.ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            this.ShowAdditionalItems();

            UnityAction clickEvent = null;
            // Removes itself from both buttons, so it does not matter which one it was added to;
            // removing a listener a button lacks has no effect.
            clickEvent = () =>
            {
                this.condition.isFinished = true;
                MonoSingleton<HUDController>.Instance.HammerBoosterButton.uiButton.buttonRef.onClick.RemoveListener(clickEvent);
                MonoSingleton<HUDController>.Instance.HammerBoosterButton2.uiButton.buttonRef.onClick.RemoveListener(clickEvent);
                clickEvent = null;
            };
            // Same visibility check as above: the first hammer button when the booster buttons are
            // hidden, the second one otherwise.
            if (!MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown)
            {
                MonoSingleton<HUDController>.Instance.HammerBoosterButton.uiButton.buttonRef.onClick.AddListener(clickEvent);
            }
            else
            {
                MonoSingleton<HUDController>.Instance.HammerBoosterButton2.uiButton.buttonRef.onClick.AddListener(clickEvent);
            }
        }

        public override FUECondition GetActionFinishCondition()
        {
            return this.condition;
        }

        public override FUEBaseStepData GetActionData()
        {
            return this.data;
        }
    }
}
