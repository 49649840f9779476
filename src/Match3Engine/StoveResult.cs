/*
 * Tweens a reward sprite in flight. After a 0.1 s pause it punches along PunchVector, turned by a
 * random angle within ±PunchDeflection, while growing to UpScale. It then flies to the target on
 * separate X and Y curves while shrinking to EndScale, and fades out over HideDuration. FlyTo
 * returns the total length.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class StoveResult : FlyAnimation
    {
        public int id;
        public float MinFlyDuration;
        public float PunchDuration;
        public float HideDuration;

        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;
        public AnimationCurve FlyCurveZ;

        public float FlySpeed = 50f;
        public float UpScale = 0.5f;
        public float EndScale = 0.3f;
        public Vector3 PunchVector = Vector3.down;
        public Vector3 StartScale = Vector3.one;

        public float PunchDeflection = 20f;

        public override float FlyTo(Vector3 pos, float scale = 1f, float timeScale = 1f, Action endCallback = null)
        {
            Transform trans = transform;
            // Scale and colour are reset because the last flight ended shrunk and transparent.
            trans.localScale = StartScale;

            // Flight time is distance over FlySpeed, cut by up to 20%, but never below
            // MinFlyDuration. At 10 units and a FlySpeed of 50 it is 0.16–0.2 s.
            float giveFlyDuration = Mathf.Max(MinFlyDuration, Vector3.Distance(trans.position, pos) / FlySpeed
                * UnityEngine.Random.Range(0.8f, 1f));
            Vector3 punchVec = Utils.Rotate2DVec(PunchVector, UnityEngine.Random.Range(-PunchDeflection, PunchDeflection));

            var sr = GetComponentInChildren<SpriteRenderer>();
            sr.color = Color.white;

            Sequence seq = DOTween.Sequence();
            Tweener punchTween = trans.DOMove(trans.position + punchVec, PunchDuration).SetEase(Ease.OutCirc);
            Tweener punchScale = trans.DOScale(UpScale * scale, PunchDuration).SetEase(Ease.OutCirc);
            Tweener flyMoveX = trans.DOMoveX(pos.x, giveFlyDuration).SetEase(FlyCurveX);
            // The Y move ends up to 15% before X, which curves the path. Because it is joined, it
            // never lengthens the step.
            Tweener flyMoveY = trans.DOMoveY(pos.y, giveFlyDuration * UnityEngine.Random.Range(0.85f, 1f)).SetEase(FlyCurveY);
            Tweener flyScale = trans.DOScale(EndScale * scale, giveFlyDuration).SetEase(Ease.Linear);

            Tweener endTween = trans.DOScale(EndScale * scale, HideDuration).SetEase(Ease.Linear);
            Tweener endFade = sr.DOColor(Constants.TRANSPARENT_COLOR, HideDuration).SetEase(Ease.Linear);

            seq.Append(punchTween);
            seq.Join(punchScale);
            seq.Append(flyMoveX);
            seq.Join(flyMoveY);
            seq.Join(flyScale);
            seq.Append(endTween);
            seq.Join(endFade);
            seq.PrependInterval(0.1f);

            // Equals 0.1 + PunchDuration + flight time + HideDuration.
            return seq.Duration(true);
        }
    }
}
