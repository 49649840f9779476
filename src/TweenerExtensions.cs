/*
 * Applies the custom curve when the ease is INTERNAL_Custom, else the named ease.
 */
using DG.Tweening;
using UnityEngine;

public static class TweenerExtensions
{
    public static T SetEase<T>(this T t, Ease ease, AnimationCurve animCurve) where T : Tween
    {
        return ease == Ease.INTERNAL_Custom ?
            t.SetEase(animCurve) :
            t.SetEase(ease);
    }
}
