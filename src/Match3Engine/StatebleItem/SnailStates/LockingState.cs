/*
 * Plays the hide animation and calls FinishMove once the clip length has passed. It then keeps the
 * snail locked for a set number of further FinishMove calls before sending it to SleepingState
 * with the snail's sleepingMoves.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.StatebleItem.SnailStates
{
    public class LockingState : IState<Snail>
    {
        private int _lockingDeley;
        private bool _explode = false;
        private Coroutine _localCoroutine;

        public LockingState(int lockingDeley)
        {
            _lockingDeley = lockingDeley;
        }

        public void OnActivate(Snail context)
        {
            context.PlayAnimation("SnailHide");
            // The coroutine's FinishMove is the first of the calls; with a delay of 1 the second
            // call hands over to SleepingState.
            _localCoroutine = context.StartCoroutine(WaitForHide(context));
        }
        public void OnDeactivate(Snail context)
        {
            if (_localCoroutine != null)
                context.StopCoroutine(_localCoroutine);
        }

        public void FinishMove(Snail context)
        {
            // An explosion removes the snail right away: its slot is unregistered, cleared and
            // unlocked, and gravity is recomputed before the object is destroyed.
            if (_explode)
            {
                Slot oldSlot = context.GetSlot();
                Snail.slotsWithSnails.Remove(oldSlot);
                oldSlot.SetSnail(null);
                context.UnlockSlot(oldSlot);
                SlotGravity.Reshading();
                UnityEngine.Object.Destroy(context.gameObject);
            }
            else if (_lockingDeley > 0)
                _lockingDeley--;
            else
                context.ChangeState(new SleepingState(context.sleepingMoves));
        }

        public bool ProcessExplodeIn(Snail context) => _explode = true;

        public bool ProcessBooster(Snail context, BoosterType booster) => ProcessExplodeIn(context);

        private IEnumerator WaitForHide(Snail context)
        {
            yield return new WaitForSeconds(context.GetAnimationLength("SnailHide"));
            FinishMove(context);
        }
    }
}
