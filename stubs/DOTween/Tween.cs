// Stand-in for DOTween's Tween base class (DG.Tweening, Demigiant; not served by any registry): delay, loops, ease, callbacks and the play state, moved frame by frame by the tween manager.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // What the tween works on (set by the DO shortcuts or SetTarget); filters and safe mode use it.
        public object target;

        internal object id;
        internal float delay;
        internal float elapsedDelay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal EaseFunction customEase;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool isSequenced;
        internal bool startupDone;
        internal bool playedOnce;
        // Time played since the delay ended, over all loops.
        public float fullPosition;
        // How fast the tween plays: 2 is twice as fast.
        public float timeScale = 1f;

        internal float FullDuration()
        {
            if (loops == -1)
            {
                return float.PositiveInfinity;
            }
            return duration * loops;
        }

        // Reads start values and the like the first time the tween plays.
        internal virtual void Startup()
        {
            startupDone = true;
        }

        // Moves the tween's values to the given full position; prev is where it was.
        internal abstract void ApplyPosition(float prev, float position, bool fireCallbacks);

        // Puts the tween's values back at its start.
        internal abstract void ApplyRewind();

        // Safe mode: a tween whose Unity target was destroyed stops touching it.
        internal bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            if (TargetDestroyed())
            {
                DoKill();
                return;
            }
            deltaTime *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!startupDone)
            {
                Startup();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Fire(onStart);
                if (!active || !isPlaying)
                {
                    return;
                }
            }
            GotoFull(fullPosition + deltaTime, true);
        }

        // Called by a sequence that owns this tween, with the position inside this tween.
        internal void SequenceGoto(float position, bool fireCallbacks)
        {
            if (!active || TargetDestroyed())
            {
                return;
            }
            if (!startupDone)
            {
                Startup();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                if (fireCallbacks)
                {
                    Fire(onStart);
                }
            }
            GotoFull(position, fireCallbacks);
        }

        internal void GotoFull(float position, bool fireCallbacks)
        {
            float total = FullDuration();
            // Frame times summed in floats fall a hair short of the end; count that as the end.
            if (position > total - 1e-5f)
            {
                position = total;
            }
            if (position < 0f)
            {
                position = 0f;
            }
            float prev = fullPosition;
            fullPosition = position;
            try
            {
                ApplyPosition(prev, position, fireCallbacks);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween's target could not be set and the tween was killed: " + e.Message);
                DoKill();
                return;
            }
            if (!active)
            {
                return;
            }
            bool reachedEnd = loops != -1 && position >= total;
            if (reachedEnd && !isComplete)
            {
                isComplete = true;
                if (!isSequenced)
                {
                    isPlaying = false;
                }
                if (fireCallbacks || !isSequenced)
                {
                    Fire(onComplete);
                }
                if (autoKill && !isSequenced && active)
                {
                    DoKill();
                }
            }
            else if (!reachedEnd)
            {
                isComplete = false;
            }
        }

        internal void Rewind(bool includeDelay)
        {
            elapsedDelay = includeDelay ? 0f : delay;
            fullPosition = 0f;
            isComplete = false;
            if (startupDone)
            {
                ApplyRewind();
            }
        }

        internal virtual void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
        }

        internal float EasedFraction(float time)
        {
            return EaseManager.Evaluate(easeType, customEase, time, duration, easeOvershootOrAmplitude, easePeriod);
        }

        // Splits a full position into the loop it falls in and the time inside that loop.
        internal void Split(float position, out int loop, out float local)
        {
            if (duration <= 0f)
            {
                loop = loops > 0 ? loops - 1 : 0;
                local = 0f;
                return;
            }
            loop = (int)Math.Floor(position / duration);
            local = position - loop * duration;
            if (loops != -1 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
