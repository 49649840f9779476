/*
 * Base for per-level side rules in the match-3 engine. It holds playing, complete, failed and
 * finished flags behind virtual getters that subclasses may replace. Initialize sets playing, and
 * ResetAll restores every flag to its starting value and stops this component's coroutines.
 */
using UnityEngine;

namespace Match3Engine
{
	public class LevelMiniLogic : MonoBehaviour
	{
		protected bool _complete;
		protected bool _failed;
		protected bool _finished;
		protected bool _playing = true;

		public virtual bool IsPlaying { get { return _playing; } }
		public virtual bool IsComplete { get { return _complete; } }
		public virtual bool IsFailed { get { return _failed; } }
		public virtual bool IsFinished { get { return _finished; } }

		public virtual void Initialize(Match3Level.FieldData fd)
		{
			this._playing = true;
		}

		public virtual void ResetAll()
		{
			this._playing = true;
			this._complete = false;
			this._failed = false;
			this._finished = false;

			this.StopAllCoroutines();
		}

		protected virtual System.Collections.IEnumerator MainRoutine() { yield break; }
	}
}
