/*
 * Flies a debris piece to a target along curved X and Y paths, with one scale pulse and a quick
 * random spin. Shortly before it arrives, it explodes: the explosion particle object is switched
 * on, any child sprite fades out over 0.5 s, and the object destroys itself once the particles are
 * done.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3Engine
{
    public class CornDebrisFlyAnimation : FlyAnimation
    {
        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;
        public AnimationCurve FlyCurveZ;
        public ParticleSystem ExplosionParticle;
        public float FlySpeed = 10f;

        private Sequence _sequence;

        public override float FlyTo(Vector3 pos, float scale = 1, float timeScale = 1, Action endCallback = null)
        {
            // No clamp is applied here, so flight time grows in proportion to distance.
            var duration = Vector3.Distance(transform.position, pos) / FlySpeed * UnityEngine.Random.Range(0.9f, 1f);
            var sequence = DOTween.Sequence();
            var flyMoveX = transform.DOMoveX(pos.x, duration).SetEase(FlyCurveX);
            var flyMoveY = transform.DOMoveY(pos.y, duration).SetEase(FlyCurveY);
            var punchScale = transform.DOPunchScale(Vector3.one * 0.5f, duration, 1, 0.2f).SetEase(Ease.Linear);
            var rotate = transform.DORotate(Vector3.forward * UnityEngine.Random.value * 180, 0.1f).SetEase(Ease.Linear);

            sequence.Append(flyMoveX).Join(flyMoveY);
            sequence.Join(punchScale);
            sequence.Join(rotate);
            sequence.OnComplete(() => { if (endCallback != null) endCallback(); });

            // The explosion starts 0.3 s before arrival, and the returned time reaches 0.3 s past
            // it. For example, a 1 s flight explodes at 0.7 s and returns 1.3 s.
            Invoke("Explode", sequence.Duration() - 0.3f);

            return sequence.Duration() + 0.3f;
        }

        void Explode()
        {
            ExplosionParticle.gameObject.SetActive(true);

            var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.DOColor(new Color(1, 1, 1, 0), 0.5f);
            }

            // Destruction waits for the particle system's duration plus its start lifetime. This
            // is the same total that ParticleEffectBase.GetDuration computes.
            Destroy(gameObject, ExplosionParticle.main.duration + ExplosionParticle.startLifetime);
        }
    }
}
