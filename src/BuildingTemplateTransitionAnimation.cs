/*
 * Staggered transition that applies every ScriptableAnimation template to each cached object. Each
 * object starts a fixed delay after the previous one. Fill and CreateCachedGameObjects build
 * _gameObjects and then _cachedGameObjects, and PlayAnimation reads only the cached list.
 * Per-object delay and duration can be shaped by curves sampled at the object's normalized index.
 * The sequence can wait for another instance through _waitForOther and can deactivate itself after
 * its computed total duration.
 */
using System;
using System.Linq;
using UnityEngine;

public class BuildingTemplateTransitionAnimation : BuildingTransitionAnimation
{
    #region Fields

    /// <summary>
    /// Gap between the start times of consecutive objects, scaled by the delay curve when that
    /// curve is enabled.
    /// </summary>
    [SerializeField]
    private float _delay;

    [Header("Delay curves:")]
    [SerializeField]
    private bool _useDelayControlCurve;
    [SerializeField]
    private AnimationCurve _delayControlCurve;

    [Header("Duration curves:")]
    [SerializeField]
    private bool _useDurationControlCurve;
    [SerializeField]
    private AnimationCurve _durationControlCurve;

    [Header("Objects & Animations:")]
    [SerializeField]
    private GameObject[] _gameObjects;
    [SerializeField]
    private CachedGameObject[] _cachedGameObjects;
    [SerializeField]
    private ScriptableAnimation[] _templateAnimations;

    [Header("Additional:")]
    [SerializeField]
    private bool _disableOnComplete;
    /// <summary>
    /// This animation's start is offset by the other instance's total duration plus that instance's
    /// own wait.
    /// </summary>
    [SerializeField]
    private BuildingTemplateTransitionAnimation _waitForOther;

    #endregion

    #region ParticleAnimation

    /// <summary>
    /// When set, particle templates spawn this prefab for each object; otherwise they use the
    /// cached system.
    /// </summary>
    public GameObject particlePrefab;

    #endregion

    #region Methods

    /// <summary>
    /// Replaces _gameObjects with the direct children in hierarchy order. CreateCachedGameObjects
    /// must run afterwards for PlayAnimation to see the change.
    /// </summary>
    public void Fill()
    {
        _gameObjects = new GameObject[gameObject.transform.childCount];

        for (var i = 0; i < _gameObjects.Length; i++)
        {
            _gameObjects[i] = gameObject.transform.GetChild(i).gameObject;
        }
    }

    public void FillOnlyWithSpriteRenderers()
    {
    }

    /// <summary>
    /// Changes only the cached start scale; live transforms are untouched.
    /// </summary>
    public void ResetScaleZero()
    {
        for (var i = 0; i < _cachedGameObjects.Length; i++)
        {
            _cachedGameObjects[i].startScale = new Vector3(0, 0, 0);
        }
    }

    public override void PlayAnimation()
    {
        gameObject.SetActive(true);

        var globalDelay = GetGlobalDelay();
        for (var i = 0; i < _cachedGameObjects.Length; i++)
        {
            var cgo = _cachedGameObjects[i];
            for (var j = 0; j < _templateAnimations.Length; j++)
            {
                // Each template resets the object right away, so every object takes its start pose
                // now while playback waits for its scheduled delay.
                var animation = CreateAnimationAndReset(cgo, _templateAnimations[j], EvaluateDurationMultiplier(i));

                // animation is declared inside the loop, so each closure captures its own
                // instance.
                InvokeHelper.Invoke(() =>
                {
                    animation.Play();
                }, globalDelay);
            }

            // Object i starts after the gaps of objects 0..i-1. For example, three objects with
            // _delay 0.2 start at 0, 0.2 and 0.4.
            globalDelay += EvaluateDelayValue(i);
        }

        if (_disableOnComplete)
        {
            // Uses a fresh GetGlobalDelay because the loop has advanced globalDelay.
            InvokeHelper.Invoke(() => { gameObject.SetActive(false); }, CalculateDuration() + GetGlobalDelay());
        }
    }

    /// <summary>
    /// Sums the n-1 gaps between starts, then adds the longest template duration times the largest
    /// duration multiplier. For example, 3 objects with _delay 0.2, multiplier 1 and a template
    /// maximum of 0.5 give 0.4 + 0.5 = 0.9. _templateAnimations must not be empty, or Max throws.
    /// </summary>
    private float CalculateDuration()
    {
        var duration = 0f;
        int i;
        for (i = 0; i < _cachedGameObjects.Length - 1; i++)
        {
            duration += EvaluateDelayValue(i);
        }

        var maxDurationMultiplier = 0f;
        for (int k = 0; k < _cachedGameObjects.Length; k++)
        {
            maxDurationMultiplier = Math.Max(maxDurationMultiplier, EvaluateDurationMultiplier(k));
        }

        duration += maxDurationMultiplier * _templateAnimations.Max(x => x.CalculateDuration());
        return duration;
    }

    private float GetGlobalDelay()
    {
        // Follows the _waitForOther chain recursively, so the chain must end rather than loop back
        // to an earlier instance.
        if (_waitForOther != null)
            return _waitForOther.CalculateDuration() + _waitForOther.GetGlobalDelay();
        return 0.0f;
    }

    [ContextMenu("Fill Cached Game Objects")]
    public void CreateCachedGameObjects()
    {
        // Snapshots each object's current pose, color and particle placement, so run it while the
        // objects are in their start pose.
        _cachedGameObjects = _gameObjects.Select(CachedGameObject.CreateCachedGameObject).ToArray();
    }

    /// <summary>
    /// Acts only when a prefab is set. It then deletes the GameObject of every particle system,
    /// including inactive ones, under each listed object.
    /// </summary>
    public void DestroyParticles()
    {
        if (particlePrefab != null)
        {
            foreach (var go in _gameObjects)
            {
                if (go != null)
                {
                    var poses = go.GetComponentsInChildren<ParticleSystem>(true);
                    foreach (var e in poses)
                    {
                        if (e != null)
                        {
                            DestroyImmediate(e.gameObject);
                        }
                    }
                }
            }
        }
    }

    #endregion

    public GameObject[] GetGameObjects()
    {
        return _gameObjects;
    }

    public CachedGameObject[] GetCachedGameObjects()
    {
        return _cachedGameObjects;
    }

    private IBuildingAnimation CreateAnimationAndReset(CachedGameObject go, ScriptableAnimation tmplAnimation,
        float durationMultiplier)
    {
        // Reset runs before CreateAnimation, so tweens are built from the template's start pose.
        tmplAnimation.Reset(go);
        var animation = tmplAnimation.CreateAnimation(go, new ScriptableAnimationParams() {particle = particlePrefab}, durationMultiplier);

        return animation;
    }

    private float EvaluateDelayValue(int index)
    {
        if (_useDelayControlCurve)
        {
            // Normalizes by n-2 because only gaps 0..n-2 are used. For example, 4 objects sample
            // the curve at 0, 0.5 and 1. The divisor is clamped to at least 1.
            return _delay * _delayControlCurve.Evaluate(index / Mathf.Max(_cachedGameObjects.Length - 2.0f, 1.0f));
        }

        return _delay;
    }

    private float EvaluateDurationMultiplier(int index)
    {
        if (_useDurationControlCurve)
        {
            // Samples at i/(n-1). For example, 5 objects sample at 0, 0.25, 0.5, 0.75 and 1.
            return _durationControlCurve.Evaluate(index / (_cachedGameObjects.Length - 1.0f));
        }

        return 1.0f;
    }
}
