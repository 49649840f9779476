/*
 * Waits until isFinished is set, either by the popup's onComplete event or by other code such as
 * the swap booster click, with mask raycasts off until then.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilButtonClickedCondition : FUECondition
    {
        public override IEnumerator Wait()
        {
            isFinished = false;
            FUEController.fueInProgress.mask.mask.raycastTarget = false;
            FUEController.fueInProgress.popup.onComplete += delegate
            {
                isFinished = true;
            };
            yield return new WaitUntil(() =>
            {
                return isFinished;
            });
            FUEController.fueInProgress.mask.mask.raycastTarget = true;
        }
    }
}
