/*
 * Waits until the configured booster's stock falls below its count at the start. Meanwhile the
 * cancel button and mask raycasts are off; afterwards both are restored and isFinished is set.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilBoosterWasteCondition : FUECondition
    {
        [SerializeField]
        protected BoosterType boosterType;

		public override IEnumerator Wait()
        {
            isFinished = false;
            int boosterCount = GameController.Instance.GetBoosterCount(boosterType);
            HUDController.Instance.BoosterPanelButton_Cancel.interactable = false;
            FUEController.fueInProgress.mask.mask.raycastTarget = false;

            // Any drop ends the wait, for example from 2 to 1; a rise never does.
            yield return new WaitUntil(() => GameController.Instance.GetBoosterCount(boosterType) < boosterCount);

            HUDController.Instance.BoosterPanelButton_Cancel.interactable = true;
            FUEController.fueInProgress.mask.mask.raycastTarget = true;
            isFinished = true;
        }
    }
}
