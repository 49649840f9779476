/*
 * Keeps a hidden snail still for a set number of FinishMove calls, then shows it once a
 * neighbouring slot passes the move filter. An explosion or booster removes the snail at once by
 * unregistering and unlocking its slot, refreshing gravity and destroying the object.
 */
namespace Match3Engine.StatebleItem.SnailStates
{
    public class SleepingState : IState<Snail>
    {
        private int _sleepingMoves;
        private bool _explode = false;

        public SleepingState(int sleepMoves)
        {
            _sleepingMoves = sleepMoves;
        }

        public void OnActivate(Snail context)
        {
        }

        public void OnDeactivate(Snail context)
        {
        }

        /// <summary>
        /// With sleepMoves 2, the first two calls count down to 0; every later call checks the
        /// neighbours and stays asleep while none qualifies.
        /// </summary>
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
            else if (_sleepingMoves > 0)
                _sleepingMoves--;
            else if (CanMove(context))
                context.ChangeState(new ShowingState());
        }

        /// <summary>
        /// Uses the same checks as MovingState.TargetSlot, so showing only starts when the
        /// following move has at least one candidate.
        /// </summary>
        private bool CanMove(Snail context)
        {
            if (TargetSlot(context.GetSlot().leftSlot)) return true;
            if (TargetSlot(context.GetSlot().topSlot)) return true;
            if (TargetSlot(context.GetSlot().rightSlot)) return true;
            if (TargetSlot(context.GetSlot().bottomSlot)) return true;
            return false;
        }
        private bool TargetSlot(Slot slot)
        {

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

        public bool ProcessExplodeIn(Snail context)
        {
            // Unlike the other states, the hit is applied immediately rather than waiting for the
            // next FinishMove.
            _explode = true;
            FinishMove(context);
            return true;
        }
        public bool ProcessBooster(Snail context, BoosterType booster) => ProcessExplodeIn(context);
    }
}
