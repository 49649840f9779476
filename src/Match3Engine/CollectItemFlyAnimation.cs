/*
 * Flies a collected item to its counter. After a 0.1 s delay, it pops roughly along PunchVector,
 * turned at random by up to ±PunchDeflection degrees, then follows curved X and Y paths while
 * scaling, and finally fades to transparent. Every target scale is multiplied by the caller's
 * scale. The sprite colour is first reset to opaque white, so the item shows even if its colour
 * was faded before.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3Engine
{
    public sealed class CollectItemFlyAnimation : FlyAnimation
    {
        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;
        public AnimationCurve FlyCurveZ;

        public float FlySpeed = 8f;
        public float UpScale = 1f;
        public float EndScale = 0.8f;
        public float MinFlyDuration = 0.5f;
        public float PunchDuration = 0.4f;
        public float HideDuration = 0.1f;
        public Vector3 PunchVector = Vector3.down;
        public float PunchDeflection = 20;

        public override float FlyTo(Vector3 pos, float scale = 1, float timeScale = 1, Action endCallback = null)
        {
            // Unlike the coin, there is only a lower bound, so long flights take as long as their
            // distance demands. For example, 10 units at speed 8 takes 1.0–1.25 s.
            var duration = Mathf.Max(MinFlyDuration, Vector3.Distance(transform.position, pos) / FlySpeed * UnityEngine.Random.Range(0.8f, 1f));
            var punchVector = Utils.Rotate2DVec(PunchVector, UnityEngine.Random.Range(-PunchDeflection, PunchDeflection));

            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.color = Color.white;

            var sequence = DOTween.Sequence();
            var punchMove = transform.DOMove(transform.position + punchVector, PunchDuration).SetEase(Ease.OutCirc);
            var punchScale = transform.DOScale(UpScale * scale, PunchDuration).SetEase(Ease.OutCirc);
            var flyMoveX = transform.DOMoveX(pos.x, duration).SetEase(FlyCurveX);
            // Y is given up to 15% less time than X, so Y reaches the target first and the item
            // finishes with a sideways slide. The sequence waits for the longer X tween before it
            // hides the item.
            var flyMoveY = transform.DOMoveY(pos.y, duration * UnityEngine.Random.Range(0.85f, 1f)).SetEase(FlyCurveY);
            var flyScale = transform.DOScale(EndScale * scale, duration).SetEase(Ease.Linear);
            var hideScale = transform.DOScale(EndScale * scale, HideDuration).SetEase(Ease.Linear);
            var hideColor = spriteRenderer.DOColor(Constants.TRANSPARENT_COLOR, HideDuration).SetEase(Ease.Linear);

            sequence.Append(punchMove).Join(punchScale);
            sequence.Append(flyMoveX).Join(flyMoveY);
            sequence.Join(flyScale);
            sequence.Append(hideScale);
            sequence.Join(hideColor);
            sequence.PrependInterval(0.1f);

            return sequence.Duration();
        }
    }
}
