/*
 * Scale tween asset built on TweenScriptableAnimation. With To, it scales from the cached
 * startScale to _scale; otherwise it scales from _scale back to startScale. Reset applies the
 * starting scale for the chosen direction.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TweenScale", menuName = "Scriptable Objects/Building Animations/Tween Scale")]
public class TweenScaleScriptableAnimation : TweenScriptableAnimation
{
    [SerializeField]
    private Vector3 _scale;
    [SerializeField]
    private MovementType _movementType;

    /// <summary>
    /// DOScale drives localScale, and the duration is scaled by durationMultiplier.
    /// </summary>
    protected override Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
    {
        return _movementType == MovementType.To ? cgo.gameObject.transform.DOScale(_scale, _duration * durationMultiplier) : cgo.gameObject.transform.DOScale(cgo.startScale, _duration * durationMultiplier);
    }

    public override void Reset(CachedGameObject cgo)
    {
        if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localScale = cgo.startScale;
        }
        else
        {
            cgo.gameObject.transform.localScale = _scale;
        }
    }
}
