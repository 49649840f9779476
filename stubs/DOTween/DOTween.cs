// Stand-in for DOTween's DOTween static class (DG.Tweening, Demigiant; not served by any registry): creates tweens and sequences and restarts tweens by target and id.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, Lerp.Float);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, Lerp.Vec2);
        }

        // Restarts the live tweens that have both this target and this id; returns how many.
        public static int Restart(object target, object id, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.Snapshot())
            {
                if (tween.active && Equals(tween.target, target) && Equals(tween.id, id))
                {
                    tween.Rewind(includeDelay);
                    tween.isPlaying = true;
                    count++;
                }
            }
            return count;
        }

        // Kills the live tweens on this target, completing them first if asked; returns how many.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.Snapshot())
            {
                if (tween.active && Equals(tween.target, target))
                {
                    if (complete)
                    {
                        tween.Complete(false);
                    }
                    tween.DoKill();
                    count++;
                }
            }
            return count;
        }

        internal static ValueTweener<T> Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            ValueTweener<T> tweener = new ValueTweener<T>(getter, setter, endValue, duration, lerp);
            TweenManager.Add(tweener);
            return tweener;
        }
    }

    // Unclamped interpolation of the value types that tweens move (eases may overshoot 0..1).
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Col(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
