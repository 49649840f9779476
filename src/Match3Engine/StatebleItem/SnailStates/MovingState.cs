/*
 * Moves a snail one tile per activation. On activation a coroutine picks a random neighbouring
 * slot that passes the same filter SleepingState uses, reserves it in Snail.slotsWithSnails,
 * slides the snail there frame by frame, moves the slot lock and snail reference, and then calls
 * FinishMove. FinishMove either counts down the post-move delay or hands over to LockingState,
 * while an explosion or a dead end sends the snail to HidingState on the next FinishMove.
 * SessionAssistant.main.matching is incremented at the start of the coroutine and decremented at
 * its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.StatebleItem.SnailStates
{
    public class MovingState : IState<Snail>
    {
        /// <summary>
        /// Reused buffer of candidate neighbours; SetAroundSlots clears it on each call.
        /// </summary>
        private List<Slot> _targets = new List<Slot>();
        private bool _explode = false;
        private bool _cantMove = false;
        /// <summary>
        /// Number of extra FinishMove calls absorbed after the move before locking; HidingState
        /// passes 0, so its snails lock on the first call.
        /// </summary>
        private int _afterMovingDeley;
        private Coroutine _localCoroutine;

        public MovingState(int afterMovingDeley)
        {
            _afterMovingDeley = afterMovingDeley;
        }

        public void OnActivate(Snail context)
        {
            _localCoroutine = context.StartCoroutine(DoMovingAnimation(context));
        }

        public void OnDeactivate(Snail context)
        {
            if (_localCoroutine != null)
                context.StopCoroutine(_localCoroutine);
        }

        public void FinishMove(Snail context)
        {
            // An explosion or a failed move both end in a fresh HidingState. With a delay of 2,
            // the next two calls only count it down and the third switches to LockingState.
            if (_explode)
                context.ChangeState(new HidingState());
            else if (_cantMove)
                context.ChangeState(new HidingState());
            else if (_afterMovingDeley > 0)
                _afterMovingDeley--;
            else
                context.ChangeState(new LockingState(context.afterLockingDelay));
        }

        /// <summary>
        /// Only records the hit; it takes effect on the next FinishMove.
        /// </summary>
        public bool ProcessExplodeIn(Snail context) => _explode = true;

        public bool ProcessBooster(Snail context, BoosterType booster) => ProcessExplodeIn(context);

        private Slot GetTargetSlot(Slot currentSlot)
        {
            SetAroundSlots(currentSlot, ref _targets);

            if (_targets.Count > 0)
            {
                // Range with int arguments excludes the upper bound, so with 3 candidates rand is
                // 0, 1 or 2.
                int rand = UnityEngine.Random.Range(0, _targets.Count);
                Slot lastSlot = _targets[rand];
                return lastSlot;
            }
            return null;
        }
        private void SetAroundSlots(Slot currentSlot, ref List<Slot> slots)
        {
            slots.Clear();
            if (TargetSlot(currentSlot.leftSlot)) slots.Add(currentSlot.leftSlot);
            if (TargetSlot(currentSlot.topSlot)) slots.Add(currentSlot.topSlot);
            if (TargetSlot(currentSlot.rightSlot)) slots.Add(currentSlot.rightSlot);
            if (TargetSlot(currentSlot.bottomSlot)) slots.Add(currentSlot.bottomSlot);

        }

        private bool TargetSlot(Slot slot)
        {

            // A slot qualifies only if it exists, holds a chip, has no block, and the chip has no
            // shell or one with power below 3. The field's honey and transporters counts there
            // must also not be positive, and no snail may be registered on it.
            if (slot != null && slot.GetChip() != null && slot.GetBlock() == null &&
        (slot.GetChip().shell && slot.GetChip().shell.power < 3 || slot.GetChip().shell == null) &&
        FieldAssistant.main.field.honey[slot.x, slot.y] <= 0 &&
        FieldAssistant.main.field.transporters[slot.x, slot.y] <= 0 &&
        !Snail.slotsWithSnails.Contains(slot))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private IEnumerator DoMovingAnimation(Snail context)
        {
            SessionAssistant.main.matching++;
            var targetSlot = GetTargetSlot(context.GetSlot());
            if (targetSlot != null)
            {
                // Registration moves to the target before the crawl starts, so other snails'
                // TargetSlot checks already reject it.
                Snail.slotsWithSnails.Remove(context.GetSlot());
                Snail.slotsWithSnails.Add(targetSlot);
                context.PlayAnimation("SnailMove");
                yield return MoveTo(context.transform, targetSlot.transform.position, context.movingSpeed);
                context.StopAnimation("SnailMove");

                // The old slot is released only after the slide ends, so it stays locked and
                // marked during the animation.
                context.GetSlot().SetSnail(null);
                context.UnlockSlot(context.GetSlot());
                context.LockSlot(targetSlot);

                context.SetSlot(targetSlot);
                targetSlot.SetSnail(context);
                SlotGravity.Reshading();
                context.PlayAnimation("SnailIdle");
                FinishMove(context);
            }
            else
            {
                // FinishMove is not called here; the snail stays put until the next external
                // FinishMove sends it to HidingState.
                _cantMove = true;
            }
            SessionAssistant.main.matching--;
        }
        private IEnumerator MoveTo(Transform snail, Vector3 position, float speed)
        {
            // MoveTowards never overshoots, so the loop ends on exact equality; at speed 2 and a
            // 0.02 s frame each step covers 0.04 units.
            while (snail.position != position)
            {
                snail.position = Vector3.MoveTowards(snail.position, position, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
