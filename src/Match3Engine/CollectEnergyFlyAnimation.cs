/*
 * Flies an energy item to a target after a 0.1 s delay: first a burst in a random direction, then
 * curved X and Y paths while it scales, then a short fade to transparent. A timed Invoke disables
 * the sprite and stops the particle system once the whole sequence has played.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3Engine
{
    public sealed class CollectEnergyFlyAnimation : FlyAnimation
    {
        public SpriteRenderer renderer;
        public ParticleSystem mainPs;
        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;

        public float MinDuration = 0.5f;
        public float MaxDuration = 1f;
        public float FlySpeed = 8f;
        public float PunchScale = 2f;
        public float StartScale = 0.2f;
        public float UpScale = 0.5f;
        public float EndScale = 0.9f;
        public float PunchDuration = 0.4f;
        public float HideDuration = 0.1f;

        public override float FlyTo(Vector3 pos, float scale = 1, float timeScale = 1, Action endCallback = null)
        {
            var duration = Vector3.Distance(transform.position, pos) / FlySpeed * UnityEngine.Random.Range(0.8f, 1f);
            duration = Mathf.Clamp(duration, MinDuration, MaxDuration);

            var randomPunchAngle = Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360)) * PunchScale;
            renderer.enabled = true;
            transform.localScale = Vector3.one * StartScale;

            var sequence = DOTween.Sequence();
            var punchMove = transform.DOMove(transform.position + randomPunchAngle, PunchDuration).SetEase(Ease.OutCirc);
            var punchScale = transform.DOScale(UpScale, PunchDuration).SetEase(Ease.OutCirc);
            // X and Y are tweened separately, each using its own curve as the ease, so the path
            // bends wherever the two curves differ. Both share one duration, so they arrive
            // together.
            var flyMoveX = transform.DOMoveX(pos.x, duration).SetEase(FlyCurveX);
            var flyMoveY = transform.DOMoveY(pos.y, duration).SetEase(FlyCurveY);
            var flyScale = transform.DOScale(EndScale, duration).SetEase(Ease.Linear);
            // The hide step targets the same EndScale the flight ends on, so scale holds steady
            // while the colour fades out.
            var hideScale = transform.DOScale(EndScale, HideDuration).SetEase(Ease.Linear);
            var hideColor = renderer.DOColor(Constants.TRANSPARENT_COLOR, HideDuration).SetEase(Ease.Linear);

            sequence.Append(punchMove).Join(punchScale);
            sequence.Append(flyMoveX).Join(flyMoveY);
            sequence.Join(flyScale);
            sequence.Append(hideScale);
            sequence.Join(hideColor);
            // The 0.1 s lead-in is prepended before Duration() is read, so the time used for
            // HideSprite and the return value already include it.
            sequence.PrependInterval(0.1f);
            // HideSprite is scheduled by its name as a string, so renaming the method would stop
            // it from running without any error. It fires in scaled time, just as the fade ends.
            Invoke("HideSprite", sequence.Duration());

            return sequence.Duration();
        }

        void HideSprite()
        {
            renderer.enabled = false;
            mainPs.Stop();
        }
    }
}
