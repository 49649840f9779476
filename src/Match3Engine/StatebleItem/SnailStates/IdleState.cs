/*
 * The snail sits out in the open for a set number of FinishMove calls, then starts crawling
 * (MovingState with the snail's afterMovingDelay). An explosion or booster sends it into its shell
 * (HidingState) on the next FinishMove.
 */
namespace Match3Engine.StatebleItem.SnailStates
{
    public class IdleState : IState<Snail>
    {
        private int _idleMoves;
        private bool _explode = false;

        public IdleState(int idleMoves)
        {
            _idleMoves = idleMoves;
        }

        public void OnActivate(Snail context)
        {
            context.PlayAnimation("SnailIdle");
        }

        public void OnDeactivate(Snail context)
        {
        }

        public void FinishMove(Snail context)
        {
            if (_explode)
                context.ChangeState(new HidingState());
            else if (_idleMoves > 0)
                _idleMoves--;
            else
                context.ChangeState(new MovingState(context.afterMovingDelay));
        }

        public bool ProcessExplodeIn(Snail context) => _explode = true;

        public bool ProcessBooster(Snail context, BoosterType booster) => ProcessExplodeIn(context);
    }
}
