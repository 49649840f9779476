/*
 * Adds nothing to FUEController and runs the base tutorial flow unchanged.
 */
using Match3Engine.NewFUE;

namespace Match3Engine
{
    public class Level101FUEController : FUEController
    {
    }
}
