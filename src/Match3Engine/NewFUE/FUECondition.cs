/*
 * Base for tutorial step finish conditions: a Wait coroutine and an isFinished flag that
 * subclasses set.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUECondition
    {
        [HideInInspector]
        public bool isFinished;

        public abstract IEnumerator Wait();
    }
}
