/*
 * A plain FUEController subclass that inherits the whole step-running flow.
 */
using Match3Engine.NewFUE;

namespace Match3Engine
{
    public class Level106FUEController : FUEController
    {
    }
}
