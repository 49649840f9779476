// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening, Demigiant; not served by any registry): builds one tween from its fields on its own GameObject (target = the GameObject, id = id) and calls onComplete.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    /// <summary>
    /// The library's component has more animation types, such as punch, shake and text tweens. This
    /// enum has only these eight, so none of the others can be chosen here.
    /// </summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        // What the tween moves; when empty, the Transform, CanvasGroup, Graphic or SpriteRenderer on this GameObject.
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public UnityEvent onComplete = new UnityEvent();

        public Tween tween;

        private bool _created;

        private void Awake()
        {
            if (animationType != DOTweenAnimationType.None)
            {
                CreateTween();
            }
        }

        // Fields set after AddComponent are read here, before the first frame.
        private void Start()
        {
            if (!_created)
            {
                CreateTween();
            }
        }

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }
        }

        // Restarts this GameObject's tweens that have the given id.
        public void DORestartById(string id)
        {
            DOTween.Restart(gameObject, id);
        }

        private void CreateTween()
        {
            _created = true;
            Transform tr = target as Transform ?? transform;
            ValueTweener<Vector3> rotation = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tween = Build(() => tr.position, v => tr.position = v, endValueV3, Lerp.Vec3, Add);
                    break;
                case DOTweenAnimationType.LocalMove:
                    tween = Build(() => tr.localPosition, v => tr.localPosition = v, endValueV3, Lerp.Vec3, Add);
                    break;
                case DOTweenAnimationType.Rotate:
                    rotation = Build(() => tr.eulerAngles, v => tr.eulerAngles = v, endValueV3, Lerp.Vec3, Add);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    rotation = Build(() => tr.localEulerAngles, v => tr.localEulerAngles = v, endValueV3, Lerp.Vec3, Add);
                    break;
                case DOTweenAnimationType.Scale:
                    tween = Build(() => tr.localScale, v => tr.localScale = v, endValueV3, Lerp.Vec3, Add);
                    break;
                case DOTweenAnimationType.Color:
                    tween = CreateColorTween();
                    break;
                case DOTweenAnimationType.Fade:
                    tween = CreateFadeTween();
                    break;
            }
            if (rotation != null)
            {
                // Here rotations always take the shortest way (RotateMode.Fast). The library's
                // component has a rotation-mode setting that can choose other modes.
                rotation.resolveEnd = (start, end) => ShortcutExtensions.RotationEnd(start, end, RotateMode.Fast);
                tween = rotation;
            }
            if (tween == null)
            {
                return;
            }
            tween.target = gameObject;
            tween.id = id;
            tween.delay = delay;
            tween.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            tween.loopType = loopType;
            tween.autoKill = autoKill;
            if (easeType == Ease.INTERNAL_Custom)
            {
                tween.easeType = Ease.INTERNAL_Custom;
                tween.customEase = EaseManager.FromCurve(easeCurve);
            }
            else
            {
                tween.easeType = easeType;
            }
            tween.onComplete = () =>
            {
                if (onComplete != null)
                {
                    onComplete.Invoke();
                }
            };
            tween.isPlaying = autoPlay;
        }

        private Tween CreateColorTween()
        {
            Graphic graphic = target as Graphic ?? GetComponent<Graphic>();
            if (graphic != null)
            {
                return Build(() => graphic.color, c => graphic.color = c, endValueColor, Lerp.Col, Add);
            }
            SpriteRenderer sprite = target as SpriteRenderer ?? GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                return Build(() => sprite.color, c => sprite.color = c, endValueColor, Lerp.Col, Add);
            }
            return null;
        }

        private Tween CreateFadeTween()
        {
            CanvasGroup group = target as CanvasGroup ?? GetComponent<CanvasGroup>();
            if (group != null)
            {
                return Build(() => group.alpha, a => group.alpha = a, endValueFloat, Lerp.Float, Add);
            }
            Graphic graphic = target as Graphic ?? GetComponent<Graphic>();
            if (graphic != null)
            {
                return Build(() => graphic.color.a, a => graphic.color = WithAlpha(graphic.color, a), endValueFloat, Lerp.Float, Add);
            }
            SpriteRenderer sprite = target as SpriteRenderer ?? GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                return Build(() => sprite.color.a, a => sprite.color = WithAlpha(sprite.color, a), endValueFloat, Lerp.Float, Add);
            }
            return null;
        }

        // Relative ends add to the current value; a From tween jumps to its end at once and plays back to the current value.
        private ValueTweener<T> Build<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T current = getter();
            T goal = isRelative ? add(current, endValue) : endValue;
            if (isFrom)
            {
                setter(goal);
                goal = current;
            }
            return DOTween.Create(getter, setter, goal, duration, lerp);
        }

        private static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        private static float Add(float a, float b)
        {
            return a + b;
        }

        private static Color Add(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
