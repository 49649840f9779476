/*
 * Waits until the session's move counter has fallen by movesCount from its starting value, for
 * example from 20 to 19 with the default of 1.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilMoveCondition : FUECondition
    {
        [SerializeField]
        protected int movesCount = 1;

        public override IEnumerator Wait()
        {
            isFinished = false;
            int startMovesCount = SessionAssistant.MovesCount;

            yield return new WaitWhile(() => (startMovesCount - SessionAssistant.MovesCount) < movesCount);

            isFinished = true;
        }
    }
}
