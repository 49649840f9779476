// Stand-in for DOTween's EaseManager (DG.Tweening.Core.Easing, Demigiant; not served by any registry): evaluates the standard Penner easing curves; the Flash eases fall back to linear.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float HalfPi = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        // Returns the eased fraction (0 at time 0, 1 at time == duration; some curves overshoot).
        public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            if (easeType == Ease.INTERNAL_Custom)
            {
                return customEase != null ? customEase(time, duration, overshootOrAmplitude, period) : time / duration;
            }
            float t = time / duration;
            switch (easeType)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    t -= 1f;
                    return 1f - t * t * t * t;
                case Ease.InOutQuart:
                    if (t < 0.5f)
                    {
                        return 8f * t * t * t * t;
                    }
                    t -= 1f;
                    return 1f - 8f * t * t * t * t;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    t -= 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    if (t < 0.5f)
                    {
                        return 16f * t * t * t * t * t;
                    }
                    t -= 1f;
                    return 1f + 16f * t * t * t * t * t;
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f)
                    {
                        return 0f;
                    }
                    if (t >= 1f)
                    {
                        return 1f;
                    }
                    return t < 0.5f
                        ? 0.5f * (float)Math.Pow(2, 20 * t - 10)
                        : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.InOutCirc:
                    if (t < 0.5f)
                    {
                        return 0.5f * (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t)));
                    }
                    t = 2f * t - 2f;
                    return 0.5f * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) + 1f);
                case Ease.InElastic:
                    return Elastic(t, overshootOrAmplitude, period, duration, true);
                case Ease.OutElastic:
                    return Elastic(t, overshootOrAmplitude, period, duration, false);
                case Ease.InOutElastic:
                    return t < 0.5f
                        ? 0.5f * Elastic(2f * t, overshootOrAmplitude, period, duration, true)
                        : 0.5f + 0.5f * Elastic(2f * t - 1f, overshootOrAmplitude, period, duration, false);
                case Ease.InBack:
                    return t * t * ((overshootOrAmplitude + 1f) * t - overshootOrAmplitude);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshootOrAmplitude + 1f) * t + overshootOrAmplitude) + 1f;
                case Ease.InOutBack:
                {
                    float s = overshootOrAmplitude * 1.525f;
                    if (t < 0.5f)
                    {
                        float u = 2f * t;
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    }
                    float v = 2f * t - 2f;
                    return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
                }
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                // Flash, InFlash, OutFlash and InOutFlash reach this default case and run as
                // linear in this stub, unlike DOTween, which gives them their own flashing curves.
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        // Elastic ease on the fraction t; the period is in seconds (0 means 0.3 of the duration).
        private static float Elastic(float t, float amplitude, float period, float duration, bool easeIn)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            float p = period > 0f ? period / duration : 0.3f;
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = p / 4f;
            }
            else
            {
                s = p / TwoPi * (float)Math.Asin(1f / a);
            }
            if (easeIn)
            {
                t -= 1f;
                return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / p));
            }
            return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1f;
        }

        // The ease function that reads an AnimationCurve over its whole time span.
        internal static EaseFunction FromCurve(AnimationCurve curve)
        {
            return (time, duration, overshootOrAmplitude, period) =>
            {
                if (curve == null || curve.length == 0)
                {
                    return time / duration;
                }
                float span = curve.keys[curve.length - 1].time;
                return curve.Evaluate(time / duration * span);
            };
        }
    }
}
