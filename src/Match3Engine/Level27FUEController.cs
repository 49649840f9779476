/*
 * Adds no members and uses FUEController's tutorial flow as is.
 */
using Match3Engine.NewFUE;

namespace Match3Engine
{
    public class Level27FUEController : FUEController
    {
    }
}
