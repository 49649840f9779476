using System;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A step of a cut scene as a node asset: Start runs it, Finish ends it once its work is done,
    /// ForceFinish ends it at once when the scene is skipped.
    /// </summary>
    [Serializable]
    public abstract class ActionBase : Node
    {
        [NonSerialized]
        public bool IsRunning;

        [NonSerialized]
        public bool IsFinished;

        public virtual void Start()
        {
            IsRunning = true;
            IsFinished = false;
        }

        public virtual void Finish()
        {
            IsRunning = false;
            IsFinished = true;
        }

        public virtual void ForceFinish()
        {
            IsRunning = false;
            IsFinished = true;
        }
    }
}
