/*
 * Flies a photo to a target. It is reset to StartScale with an opaque white material colour,
 * swells to UpScale, holds for 1 s, then travels along curved X and Y paths while scaling to
 * EndScale times the caller's scale. Finally, its child mesh material fades to transparent.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3Engine
{
    public sealed class CollectPhotoFlyAnimation : FlyAnimation
    {
        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;
        public AnimationCurve FlyCurveZ;

        public float FlySpeed = 8f;
        public float StartScale = 1f;
        public float UpScale = 1.2f;
        public float EndScale = 1f;
        public float MinFlyDuration = 0.5f;
        public float PunchDuration = 0.4f;
        public float HideDuration = 0.1f;
        public Vector3 PunchVector = Vector3.down;
        public float PunchDeflection = 180;

        public override float FlyTo(Vector3 pos, float scale = 1, float timeScale = 1, Action endCallback = null)
        {
            var duration = Mathf.Max(MinFlyDuration, Vector3.Distance(transform.position, pos) / FlySpeed * UnityEngine.Random.Range(0.8f, 1f));

            transform.localScale = Vector3.one * StartScale;

            // Going through meshRenderer.material gives this renderer its own material instance in
            // Unity. Setting and fading its colour therefore does not affect other renderers that
            // share the asset.
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            meshRenderer.material.color = Color.white;

            var sequence = DOTween.Sequence();
            // The swell uses UpScale as is; only the flight and hide scales are multiplied by the
            // caller's scale.
            var punchScale = transform.DOScale(UpScale, PunchDuration).SetEase(Ease.OutCirc);
            var flyMoveX = transform.DOMoveX(pos.x, duration).SetEase(FlyCurveX);
            var flyMoveY = transform.DOMoveY(pos.y, duration * UnityEngine.Random.Range(0.85f, 1f)).SetEase(FlyCurveY);
            var flyScale = transform.DOScale(EndScale * scale, duration).SetEase(Ease.Linear);
            var hideScale = transform.DOScale(EndScale * scale, HideDuration).SetEase(Ease.Linear);
            var hideColor = meshRenderer.material.DOColor(Constants.TRANSPARENT_COLOR, HideDuration).SetEase(Ease.Linear);

            sequence.Append(punchScale);
            sequence.AppendInterval(1f);
            sequence.Append(flyMoveX).Join(flyMoveY);
            sequence.Join(flyScale);
            sequence.Append(hideScale);
            sequence.Join(hideColor);
            // The total is 0.1 + PunchDuration + 1 + the X flight time + HideDuration. X governs
            // because Y's time is never longer. For example, with a 1 s flight: 0.1 + 0.4 + 1 + 1
            // + 0.1 = 2.6 s.
            sequence.PrependInterval(0.1f);
            sequence.timeScale = timeScale;
            if (endCallback != null)
                sequence.OnComplete(() => endCallback());

            return sequence.Duration();
        }
    }
}
