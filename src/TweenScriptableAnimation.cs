/*
 * Base for animation assets that use a single tween. Subclasses build the raw tween in
 * CreateTween. CreateAnimation adds the shared delay and easing, pauses the tween and wraps it in
 * a BuildingTweener.
 */
using DG.Tweening;
using UnityEngine;

public abstract class TweenScriptableAnimation : ScriptableAnimation
{
    [SerializeField]
    private float _delay;
    [SerializeField]
    protected float _duration;
    [SerializeField]
    private Ease _ease;
    /// <summary>
    /// The default curve is linear, from (0,0) to (1,1).
    /// </summary>
    [SerializeField]
    private AnimationCurve _easeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    protected abstract Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1);
    public override IBuildingAnimation CreateAnimation(CachedGameObject cgo, ScriptableAnimationParams animParams, float durationMultiplier = 1)
    {
        // The delay scales with durationMultiplier just as the subclass scales the duration.
        var tween = CreateTween(cgo, durationMultiplier).SetDelay(_delay * durationMultiplier).SetEase(_ease, _easeCurve).Pause();
        return new BuildingTweener(tween);
    }

    /// <summary>
    /// Unscaled total; for example, 0.3 + 1 = 1.3.
    /// </summary>
    public override float CalculateDuration()
    {
        return this._delay + this._duration;
    }
}
