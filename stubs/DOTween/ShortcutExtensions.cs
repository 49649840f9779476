// Stand-in for DOTween's ShortcutExtensions (DG.Tweening, Demigiant; not served by any registry): the DO... shortcuts on Transform and Material that the game calls, plus DOKill on a component.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MakeFloat(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = Snap(x, snapping);
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MakeFloat(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = Snap(y, snapping);
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MakeFloat(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(x, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MakeFloat(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(y, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MakeFloat(target, () => target.localPosition.z, z =>
            {
                Vector3 p = target.localPosition;
                p.z = Snap(z, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return MakeFloat(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return MakeFloat(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return MakeFloat(target, () => target.localScale.z, z =>
            {
                Vector3 s = target.localScale;
                s.z = z;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> t = DOTween.Create(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Vec3);
            t.target = target;
            t.resolveEnd = (start, end) => RotationEnd(start, end, mode);
            return t;
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> t = DOTween.Create(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp.Vec3);
            t.target = target;
            t.resolveEnd = (start, end) => RotationEnd(start, end, mode);
            return t;
        }

        // Shakes the scale towards punch and back, vibrato times, ending at the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            if (vibrato < 1)
            {
                vibrato = 1;
            }
            float elastic = Mathf.Clamp01(elasticity);
            // The shake here is a smooth wave, sin(t·vibrato·π)·(1 − t), so vibrato counts
            // half-waves over the whole tween, the swing shrinks to zero by the end, and
            // elasticity scales only the backward swings (vibrato 10 at t = 0.05 gives
            // sin(π/2)·0.95 = 0.95 of punch); DOTween builds its punch from straight segments
            // between set points instead, so the motion differs from the library's.
            return Make(target, () => target.localScale, v => target.localScale = v, punch, duration, (start, amount, t) =>
            {
                float wave = (float)Math.Sin(t * vibrato * Math.PI) * (1f - t);
                if (wave < 0f)
                {
                    wave *= elastic;
                }
                return new Vector3(start.x + amount.x * wave, start.y + amount.y * wave, start.z + amount.z * wave);
            });
        }

        // Moves through the waypoints, starting from the current position.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode and gizmoColor are ignored here and in DOLocalPath, unlike DOTween, which
            // uses the path mode to orient a target that looks along the path and the colour to
            // draw the path gizmo in the editor.
            return MakePath(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return MakePath(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            ValueTweener<Color> t = DOTween.Create(() => target.color, c => target.color = c, endValue, duration, Lerp.Col);
            t.target = target;
            return t;
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener Make(object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            ValueTweener<Vector3> t = DOTween.Create(getter, setter, endValue, duration, lerp ?? Lerp.Vec3);
            t.target = target;
            return t;
        }

        private static Tweener MakeFloat(object target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            ValueTweener<float> t = DOTween.Create(getter, setter, endValue, duration, Lerp.Float);
            t.target = target;
            return t;
        }

        private static Tweener MakePath(object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            Path path = new Path(waypoints, pathType, resolution);
            Vector3 last = waypoints != null && waypoints.Length > 0 ? waypoints[waypoints.Length - 1] : Vector3.zero;
            ValueTweener<Vector3> t = DOTween.Create(getter, setter, last, duration, (start, end, fraction) => path.Evaluate(fraction));
            t.target = target;
            t.resolveEnd = (start, end) =>
            {
                path.Build(start);
                return path.Evaluate(1f);
            };
            return t;
        }

        internal static Vector3 RotationEnd(Vector3 start, Vector3 end, RotateMode mode)
        {
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    return end;
                case RotateMode.WorldAxisAdd:
                case RotateMode.LocalAxisAdd:
                    // Both add modes here just add the amounts to the start Euler angles, so start
                    // (0, 90, 0) with end (0, 45, 0) ends at (0, 135, 0); DOTween instead turns
                    // the rotation about world or local axes by those amounts, which can give a
                    // different result when more than one axis is non-zero.
                    return new Vector3(start.x + end.x, start.y + end.y, start.z + end.z);
                default:
                    return new Vector3(start.x + ShortestAngle(end.x - start.x), start.y + ShortestAngle(end.y - start.y), start.z + ShortestAngle(end.z - start.z));
            }
        }

        private static float ShortestAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        internal static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Snap(value.x, true), Snap(value.y, true), Snap(value.z, true)) : value;
        }
    }
}
