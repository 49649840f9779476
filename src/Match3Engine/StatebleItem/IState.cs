namespace Match3Engine.StatebleItem
{
    /// <summary>
    /// One state of a field item that changes its behaviour by state (a snail sleeps, shows,
    /// moves, locks and hides). The context activates a state when it enters it, deactivates it
    /// when it leaves, tells it when a move is over, and passes hits on to it.
    /// </summary>
    public interface IState<T>
    {
        void OnActivate(T context);
        void OnDeactivate(T context);
        void FinishMove(T context);
        bool ProcessExplodeIn(T context);
        bool ProcessBooster(T context, BoosterType booster);
    }
}
