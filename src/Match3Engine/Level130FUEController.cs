/*
 * Runs the base FUEController tutorial flow and declares two private flags.
 */
using Match3Engine.NewFUE;

namespace Match3Engine
{
    public class Level130FUEController : FUEController
    {
        bool inTask = false;
        private bool _noMovesEvent;
    }
}
