// Stand-in for DOTween's TweenExtensions (DG.Tweening, Demigiant; not served by any registry): play control and queries on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            t.Complete(false);
        }

        // Jumps to the end and calls OnComplete; withCallbacks also fires a sequence's inner callbacks. Infinite loops cannot complete.
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced || t.isComplete || t.loops == -1)
            {
                return;
            }
            t.elapsedDelay = t.delay;
            if (!t.startupDone)
            {
                t.Startup();
            }
            t.GotoFull(t.FullDuration(), withCallbacks);
        }

        // Not killed yet.
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        // One loop's duration, or all loops' (infinity for infinite loops); the delay is not counted.
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration() : t.duration;
        }
    }
}
