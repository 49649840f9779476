/*
 * Tween templates for sprite color and local position. With MovementType.To, Reset goes to the
 * cached start and the tween runs to the target. With any other value, Reset goes to the target
 * and the tween runs back to the start. Tween durations are the inherited _duration times the
 * multiplier.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TweenColor", menuName = "Scriptable Objects/Building Animations/Tween Color")]
public class TweenColorScriptableAnimation : TweenScriptableAnimation
{
    [SerializeField]
    private Color _color;
    [SerializeField]
    private MovementType _movementType;

    /// <summary>
    /// Requires the cached object to have a spriteRenderer.
    /// </summary>
    protected override Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1.0f)
    {
        if (_movementType == MovementType.To)
            return cgo.spriteRenderer.DOColor(_color, _duration * durationMultiplier);

        return cgo.spriteRenderer.DOColor(cgo.startColor, _duration * durationMultiplier);
    }

    public override void Reset(CachedGameObject cgo)
    {
        // Mirrors CreateTween, so the tween always starts from the opposite end.
        if (_movementType == MovementType.To)
            cgo.spriteRenderer.color = cgo.startColor;
        else
            cgo.spriteRenderer.color = _color;
    }
}

[CreateAssetMenu(fileName = "TweenMove", menuName = "Scriptable Objects/Building Animations/Tween Move")]
public class TweenMoveScriptableAnimation : TweenScriptableAnimation
{
    [SerializeField]
    private Vector3 _offset;
    [SerializeField]
    private MovementType _movementType;

    protected override Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1.0f)
    {
        // _offset is relative to the cached start. For example, a start of (0,0,0) with offset
        // (0,1,0) moves up one unit.
        if (_movementType == MovementType.To)
            return cgo.gameObject.transform.DOLocalMove(cgo.startPosition + _offset, _duration * durationMultiplier);

        return cgo.gameObject.transform.DOLocalMove(cgo.startPosition, _duration * durationMultiplier);
    }

    public override void Reset(CachedGameObject cgo)
    {
        if (_movementType == MovementType.To)
            cgo.gameObject.transform.localPosition = cgo.startPosition;
        else
            cgo.gameObject.transform.localPosition = cgo.startPosition + _offset;
    }
}
