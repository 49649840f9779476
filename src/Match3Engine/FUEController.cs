/*
 * Runs a tutorial as an ordered list of actions. StartTutor picks up the shared popup window and
 * its mask. Unless the tutorial is already scheduled and not set to play always, it publishes
 * itself as fueInProgress and starts the step coroutine. Actions read the popup and mask through
 * that static field, so it must be set before any step runs. Each step prepares the scene, plays,
 * waits for its finish condition and restores the scene; afterwards the tutorial is recorded
 * through ScheduleFUE and the static field is cleared.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class FUEController : MonoBehaviour
    {
        public static FUEController fueInProgress;

        private string currentFUE;
        public UIMatch3FUEWindow popup;
        public UIImageMaskController mask;

        public Match3Engine.NewFUE.FUEAction action;

        public virtual void StartTutor(string currentFUE, Match3Engine.NewFUE.FUEMechanic fueMechanic)
        {
            popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
            if (popup)
                mask = popup.mask;

            this.currentFUE = currentFUE;

            if (fueMechanic.playAlways || !MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled(this.currentFUE))
            {
                fueInProgress = this;
                StartCoroutine(TutorRoutine(fueMechanic));
            }
        }

        IEnumerator TutorRoutine(Match3Engine.NewFUE.FUEMechanic fueMechanic)
        {
            ControlAssistant.DisableUIOverlap();
            SessionAssistant.main.showHint = false;


            // Steps do not begin until the field camera reports the field as shown.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            // iterate through all FUE Steps
            for (int i = 0; i < fueMechanic.actions.Count; i++)
            {
                MonoSingleton<HUDController>.Instance.DisablePauseButton();
                action = fueMechanic.actions[i];
                action.SetSceneBeforAction();
                action.SetAliceSide();

                // wait until step will be playing
                yield return StartCoroutine(action.PlayAction());

                SessionAssistant.logic.AnalyticsCollector.OnTutorStepSeen(fueMechanic, i);

                // wait until condition of step action is satisfied
                yield return StartCoroutine(action.GetActionFinishCondition().Wait());

                SessionAssistant.logic.AnalyticsCollector.OnTutorStepDone(fueMechanic, i);

                // destroy tutor stuff
                yield return StartCoroutine(action.SetSceneDefault(0.0f));
            }

            SessionAssistant.main.showHint = true;
            MonoSingleton<HUDController>.Instance.EnablePauseButton();
            SaveTutor();
            SessionAssistant.logic.AnalyticsCollector.OnTutorCompleted(fueMechanic.name);
        }

        protected virtual void SaveTutor()
        {
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE(currentFUE);
            fueInProgress = null;
        }

        /// <summary>
        /// Stops the running tutorial part-way through. SaveTutor is never reached, so the tutorial
        /// stays unrecorded, and hints and buttons keep whatever state the current step left them
        /// in.
        /// </summary>
        public static void StopTutor()
        {
            if (fueInProgress)
                fueInProgress.StopAllCoroutines();

            fueInProgress = null;
        }
    }
}
