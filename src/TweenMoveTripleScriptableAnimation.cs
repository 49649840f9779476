/*
 * Asset describing a local move with separate easing per axis. CreateAnimation builds three paused
 * DOTween tweens, one for each axis with its own curve, and wraps them in a BuildingMultiTweener.
 * With To, the object moves from startPosition to startPosition + _offset. Otherwise it moves from
 * the offset point back to startPosition. Reset places the object at the start of whichever motion
 * is chosen.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TweenMoveTriple", menuName = "Scriptable Objects/Building Animations/Tween Move Triple")]
public class TweenMoveTripleScriptableAnimation : ScriptableAnimation
{
    [SerializeField]
    private float _delay;
    [SerializeField]
    protected float _duration;
    [SerializeField]
    private Ease _ease;
    [BuildingAnimationCurve(label = "X Axis", color = CurveColor.Red)]
    [SerializeField]
    private BuildingAnimationCurve _easeCurveX;
    [BuildingAnimationCurve(label = "Y Axis", color = CurveColor.Yellow)]
    [SerializeField]
    private BuildingAnimationCurve _easeCurveY;
    [BuildingAnimationCurve(label = "Z Axis", color = CurveColor.Green)]
    [SerializeField]
    private BuildingAnimationCurve _easeCurveZ;
    [SerializeField]
    private Vector3 _offset;
    [SerializeField]
    private MovementType _movementType;

    /// <summary>
    /// Example: a delay of 0.2 and a duration of 0.5 give 0.7. durationMultiplier is not applied
    /// here.
    /// </summary>
    public override float CalculateDuration()
    {
        return this._delay + this._duration;
    }

    public override IBuildingAnimation CreateAnimation(CachedGameObject cgo, ScriptableAnimationParams animParams, float durationMultiplier = 1)
    {
        // The offset is relative to the cached start position, not to the current position.
        var to = _movementType == MovementType.To ? (cgo.startPosition + _offset) : cgo.startPosition;
        // Delay and duration both scale by durationMultiplier; for example, 0.2 and 0.5 with a
        // multiplier of 2 become 0.4 and 1.0. Pausing leaves playback to the wrapper.
        var tweenX = cgo.gameObject.transform.DOLocalMoveX(to.x, this._duration * durationMultiplier).SetDelay(this._delay * durationMultiplier).SetEase(this._ease, _easeCurveX.curve).Pause();
        var tweenY = cgo.gameObject.transform.DOLocalMoveY(to.y, this._duration * durationMultiplier).SetDelay(this._delay * durationMultiplier).SetEase(this._ease, _easeCurveY.curve).Pause();
        var tweenZ = cgo.gameObject.transform.DOLocalMoveZ(to.z, this._duration * durationMultiplier).SetDelay(this._delay * durationMultiplier).SetEase(this._ease, _easeCurveZ.curve).Pause();
        return new BuildingMultiTweener(new Tween[] { tweenX, tweenY, tweenZ });
    }

    public override void Reset(CachedGameObject cgo)
    {
        if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localPosition = cgo.startPosition;
        }
        else
        {
            cgo.gameObject.transform.localPosition = cgo.startPosition + _offset;
        }
    }
}
