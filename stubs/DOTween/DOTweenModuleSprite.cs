// Stand-in for DOTween's Sprite module (DG.Tweening.DOTweenModuleSprite, Demigiant; not served by any registry): DOColor on a SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            ValueTweener<Color> t = DOTween.Create(() => target.color, c => target.color = c, endValue, duration, Lerp.Col);
            t.target = target;
            return t;
        }
    }
}
