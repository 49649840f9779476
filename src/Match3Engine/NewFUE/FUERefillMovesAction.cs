/*
 * Tutorial step for the out-of-moves window. It enables colliders, waits until the window starts
 * opening and switches it into tutorial mode. It stops the mask from catching raycasts so the
 * window receives taps. Once the window is fully open it shows the popup and mask. It then waits
 * for the move count to rise above zero and turns tutorial mode off.
 */
using System;
using Assets.Scripts.Cutscene;
using System.Collections;

namespace Match3Engine.NewFUE {
    [NodeGroup("Action")]
    public class FUERefillMovesAction : FUEAction {
        public FUERefillMovesStepData data;
        [UnityEngine.SerializeField] protected FUERefillMovesCondition condition;
        
        public override FUEBaseStepData GetActionData () {
            return data;
        }
        public override FUECondition GetActionFinishCondition () {
            return condition;
        }

        public override IEnumerator PlayAction () {
            SetAllColliders (true);

            UIOutOfMovesWindow window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow> ("OutOfMoves");
            // Moves on as soon as the window is no longer fully closed, which means it has started
            // to open.
            yield return new UnityEngine.WaitUntil(()=> !window.IsWindowCompletelyClosed());
            window.SetFUEMode(true);
            // With raycastTarget off, taps pass through the mask to the window's buttons.
            FUEController.fueInProgress.mask.mask.raycastTarget = false;
            yield return new UnityEngine.WaitUntil (() => window.IsWindowCompletelyOpen());
            ShowPopup (data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask (data.maskProperties, data.GetPosition (), 0f, 1f, data.GetScale (), data.GetScale (), 1f);
            // A move count above zero marks the refill as done; tutorial mode is cleared only
            // after that.
            yield return new UnityEngine.WaitUntil(()=> SessionAssistant.logic.MovesCount > 0);
            window.SetFUEMode(false);

        }
    }
}
