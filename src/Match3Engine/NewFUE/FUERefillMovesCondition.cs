/*
 * Condition whose Wait ends at once without setting isFinished.
 */
using System.Collections;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUERefillMovesCondition : FUECondition
    {
        public override IEnumerator Wait()
        {
            yield break;
        }
    }
}
