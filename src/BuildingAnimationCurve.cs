/*
 * Serializable curve that converts between a relative form and an absolute form. The relative form
 * has values 0..1 over time scaled by 1/duration. The absolute form has values between the stored
 * min and max, with time scaled by duration. Key times, values and tangents are rescaled together
 * so the shape is kept.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class BuildingAnimationCurve
{
    public AnimationCurve curve = new AnimationCurve(new Keyframe[2] { new Keyframe(0, 0), new Keyframe(1, 1) });
    [SerializeField]
    private float _minValue;
    [SerializeField]
    private float _maxValue;

    #region Methods

    /// <summary>
    /// A relative conversion first records the current value range so a later absolute conversion
    /// can restore it. For example, keys (0,0),(2,10) with duration 2 become (0,0),(1,1), and
    /// converting back with duration 2 gives (0,0),(2,10).
    /// </summary>
    public void ToCoordinates(float duration, bool toAbsoulte)
    {
        if(toAbsoulte == false)
        {
            _minValue = curve.keys.Min(x => x.value);
            _maxValue = curve.keys.Max(x => x.value);
        }

        var axisValue = toAbsoulte ? duration : 1f / duration;
        var convertFunc = toAbsoulte ? new Func<float, float>(x => Mathf.Lerp(_minValue, _maxValue, x)) : new Func<float, float>(x => Mathf.InverseLerp(_minValue, _maxValue, x));

        curve = new AnimationCurve(UpdateCurve(curve, axisValue, convertFunc));
    }

    /// <summary>
    /// Returns a relative copy using the stored range, without changing curve or the range.
    /// </summary>
    public AnimationCurve GetAnimationCurveInRelative(float duration)
    {
        var axispValue = 1f / duration;
        var convertFunc = new Func<float, float>(x => Mathf.InverseLerp(_minValue, _maxValue, x));

        return  new AnimationCurve(UpdateCurve(curve, axispValue, convertFunc));
    }

    private Keyframe[] UpdateCurve(AnimationCurve curve, float timeMultiplier, Func<float, float> evFunction)
    {
        float maxKey = curve.keys[curve.length - 1].value;
        var keys = curve.keys;
        var newKeys = new Keyframe[keys.Length];
        float minKeyValue = keys.Min(x => x.value);
        float maxKeyValue = keys.Max(x => x.value);
        // valueScale is the slope of the value mapping, and tangents are value per time, so they
        // scale by valueScale / timeMultiplier. A flat curve uses 1. For example, range 0..10
        // mapped to 0..1 with time ×0.5 gives 0.1 and then 0.2.
        float valueScale = maxKeyValue != minKeyValue ? (evFunction(maxKeyValue) - evFunction(minKeyValue)) / (maxKeyValue - minKeyValue) : 1f;
        float tangentScale = valueScale / timeMultiplier;

        for (int i = 0; i < keys.Length; i++)
        {
            float newKey = evFunction(keys[i].value);
            var newKeyTime = keys[i].time * timeMultiplier;
            newKeys[i] = new Keyframe(newKeyTime, newKey, keys[i].inTangent * tangentScale, keys[i].outTangent * tangentScale);
        }

        return newKeys;
    }

    #endregion
}
