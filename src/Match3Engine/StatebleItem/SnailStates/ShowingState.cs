/*
 * Plays the snail's unhide animation once, then moves it to IdleState with the snail's
 * afterIdleDelay; an explosion recorded before then diverts it to HidingState instead.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.StatebleItem.SnailStates
{
    public class ShowingState : IState<Snail>
    {
        private bool _show = false;
        private bool _animation;
        private bool _explode = false;
        private Coroutine _localCoroutine;

        public void OnActivate(Snail context)
        {
            // Guard keeps a repeated activation from starting a second animation.
            if (!_show)
            {
                _show = true;
                _localCoroutine = context.StartCoroutine(DoShowingAnimation(context));
            }
        }

        public void OnDeactivate(Snail context)
        {
            if (_localCoroutine != null)
                context.StopCoroutine(_localCoroutine);
        }

        public void FinishMove(Snail context)
        {
            // While the animation flag is set, a non-explosive FinishMove does nothing, so the
            // state cannot be left mid-animation.
            if (_explode)
                context.ChangeState(new HidingState());
            else if (_animation == false)
                context.ChangeState(new IdleState(context.afterIdleDelay));
        }

        public bool ProcessExplodeIn(Snail context) => _explode = true;

        public bool ProcessBooster(Snail context, BoosterType booster) => ProcessExplodeIn(context);
        private IEnumerator DoShowingAnimation(Snail context)
        {
            _animation = true;
            // Waits the length returned by PlayAnimation plus 0.1 s before finishing.
            yield return new WaitForSeconds(context.PlayAnimation("SnailUnhide") + 0.1f);
            _animation = false;
            FinishMove(context);
        }
    }
}
