using System;
using Assets.Scripts.Quests;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// One step of an ActionStage. The stage starts a waiting step, calls Update while it runs,
    /// and drops it once it is completed. A step marked DoNotWaitForFinish runs detached: the
    /// stage goes on starting the next steps while it runs.
    /// </summary>
    [Serializable]
    public class ScActionBase : ScBase
    {
        public enum State
        {
            Waiting,
            Running,
            Completed
        }

        public bool DoNotWaitForFinish;

        [NonSerialized]
        public State CurrentState = State.Waiting;

        [NonSerialized]
        public Quest ParentQuest;

        /// <summary>
        /// Makes this step ready to run for the given quest (null for a character's routine).
        /// </summary>
        public void Create(Quest parentQuest)
        {
            ParentQuest = parentQuest;
            CurrentState = State.Waiting;
        }

        /// <summary>
        /// The step a stage queues for this node. Nodes that build another step (a random pick,
        /// for example) override it.
        /// </summary>
        public virtual ScActionBase GetAction(Quest parentQuest)
        {
            ParentQuest = parentQuest;
            return this;
        }

        public virtual void Start()
        {
            CurrentState = State.Running;
        }

        public virtual void Update()
        {
        }

        public virtual void Finish()
        {
            CurrentState = State.Completed;
        }

        /// <summary>
        /// Ends the step at once, applying its result without waiting (used when a stage is
        /// skipped or passed).
        /// </summary>
        public virtual void ForceFinish()
        {
            CurrentState = State.Completed;
        }

        /// <summary>
        /// True while the step runs, detached or not.
        /// </summary>
        public bool isRunning()
        {
            return CurrentState == State.Running;
        }

        /// <summary>
        /// True while the step runs and holds the stage until it finishes.
        /// </summary>
        public bool IsRunning()
        {
            return CurrentState == State.Running && !DoNotWaitForFinish;
        }

        /// <summary>
        /// True while the step runs without holding the stage.
        /// </summary>
        public bool IsRunningDetach()
        {
            return CurrentState == State.Running && DoNotWaitForFinish;
        }

        public bool IsWaiting()
        {
            return CurrentState == State.Waiting;
        }

        public bool IsCompleted()
        {
            return CurrentState == State.Completed;
        }
    }
}
