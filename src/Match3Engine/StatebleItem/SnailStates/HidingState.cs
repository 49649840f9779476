/*
 * Decides where a hidden snail goes next on FinishMove. An explosion destroys it; a slot with
 * gravity or listed in Snail.blockedSlots snaps it back and shows it; otherwise it starts a
 * MovingState with no extra delay.
 */
using UnityEngine;

namespace Match3Engine.StatebleItem.SnailStates
{
    public class HidingState : IState<Snail>
    {
        private bool _hide;
        private bool _explode = false;

        public void OnActivate(Snail context)
        {
            // Flag stops the hide animation replaying on repeated activation.
            if (!_hide)
            {
                _hide = true;
                context.PlayAnimation("SnailHide");
            }
        }

        public void OnDeactivate(Snail context)
        {
        }

        public void FinishMove(Snail context)
        {
            if (_explode)
            {
                Slot oldSlot = context.GetSlot();
                Snail.slotsWithSnails.Remove(oldSlot);
                oldSlot.SetSnail(null);
                context.UnlockSlot(oldSlot);
                SlotGravity.Reshading();
                UnityEngine.Object.Destroy(context.gameObject);
            }
            else if (context.GetSlot().gravity || Snail.blockedSlots.Contains(context.GetSlot()))
            {
                // Position is reset to the slot centre before ShowingState plays.
                context.transform.position = context.GetSlot().transform.position;
                context.ChangeState(new ShowingState());
            }
            else
            {
                context.ChangeState(new MovingState(0));
            }
        }

        public bool ProcessExplodeIn(Snail context) => _explode = true;

        public bool ProcessBooster(Snail context, BoosterType booster)
        {
            return ProcessExplodeIn(context);
        }
    }
}
