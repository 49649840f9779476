/*
 * Waits until the popup closes or the configured number of seconds (20 by default) passes, then
 * marks the condition finished either way.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilClickCondition : FUECondition
    {
        [SerializeField]
        protected float time = 20f;

        public override IEnumerator Wait()
        {
            isFinished = false;
            FUEController.fueInProgress.popup.onClose += delegate
            {
                isFinished = true;
            };
            float currentTime = 0;
            // The timer adds each frame's delta inside the predicate, which WaitUntil checks once
            // per frame; at 60 fps, 20 seconds is about 1200 frames.
            yield return new WaitUntil(() =>
            {
                currentTime += Time.deltaTime;
                return currentTime >= time || isFinished;
            });
            isFinished = true;
        }
    }
}
