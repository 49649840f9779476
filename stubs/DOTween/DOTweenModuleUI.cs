// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI, Demigiant; not served by any registry): shortcuts on Image, RectTransform, Slider and CanvasGroup that the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            ValueTweener<Color> t = DOTween.Create(() => target.color, c => target.color = c, endValue, duration, Lerp.Col);
            t.target = target;
            return t;
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            ValueTweener<float> t = DOTween.Create(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Lerp.Float);
            t.target = target;
            return t;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            ValueTweener<Vector2> t = DOTween.Create(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration, Lerp.Vec2);
            t.target = target;
            return t;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            ValueTweener<float> t = DOTween.Create(() => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = ShortcutExtensions.Snap(x, snapping);
                target.anchoredPosition = p;
            }, endValue, duration, Lerp.Float);
            t.target = target;
            return t;
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            ValueTweener<Vector2> t = DOTween.Create(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration, Lerp.Vec2);
            t.target = target;
            return t;
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            ValueTweener<float> t = DOTween.Create(() => target.value, v => target.value = ShortcutExtensions.Snap(v, snapping), endValue, duration, Lerp.Float);
            t.target = target;
            return t;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            ValueTweener<float> t = DOTween.Create(() => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float);
            t.target = target;
            return t;
        }

        private static Vector2 Snap(Vector2 value, bool snapping)
        {
            return snapping ? new Vector2(ShortcutExtensions.Snap(value.x, true), ShortcutExtensions.Snap(value.y, true)) : value;
        }
    }
}
