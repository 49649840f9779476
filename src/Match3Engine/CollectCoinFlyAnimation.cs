/*
 * Flies a coin to a target point in two stages: a short burst in a random direction while growing
 * from StartScale to UpScale, then a straight, even-speed flight to the target while scaling to
 * EndScale. After both stages, endCallback runs through EventHelper.SafeCall. The returned value
 * is the whole sequence's length, so callers can schedule follow-up work by it.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3Engine
{
    public sealed class CollectCoinFlyAnimation : FlyAnimation
    {
        public float MinDuration = 0.5f;
        public float MaxDuration = 1f;
        public float FlySpeed = 8f;
        public float PunchScale = 2f;
        public float StartScale = 0.2f;
        public float UpScale = 0.5f;
        public float EndScale = 0.9f;
        public float PunchDuration = 0.4f;

        public override float FlyTo(Vector3 pos, float scale = 1, float timeScale = 1, Action endCallback = null)
        {
            var myTransform = transform;
            // Flight time is distance divided by FlySpeed, shortened at random by up to 20%, then
            // clamped. For example, 6 units at speed 8 gives 0.6–0.75 s, while 12 units is clamped
            // to the 1 s MaxDuration.
            var duration = Vector3.Distance(myTransform.position, pos) / FlySpeed * UnityEngine.Random.Range(0.8f, 1f);
            duration = Mathf.Clamp(duration, MinDuration, MaxDuration);

            var randomPunchAngle = Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360)) * PunchScale;
            myTransform.localScale = Vector3.one * StartScale;

            var sequence = DOTween.Sequence();
            var punchMove = myTransform.DOMove(myTransform.position + randomPunchAngle, PunchDuration).SetEase(Ease.OutCirc);
            var punchScale = myTransform.DOScale(UpScale, PunchDuration).SetEase(Ease.OutCirc);
            var flyMove = myTransform.DOMove(pos, duration).SetEase(Ease.Linear);
            var flyScale = myTransform.DOScale(EndScale, duration).SetEase(Ease.Linear);

            sequence.Append(punchMove).Join(punchScale);
            sequence.Append(flyMove).Join(flyScale);
            sequence.AppendCallback(() =>
            {
                EventHelper.SafeCall(endCallback);
            });

            return sequence.Duration();
        }
    }
}
