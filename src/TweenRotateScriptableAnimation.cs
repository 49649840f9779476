/*
 * Rotation tween asset built on TweenScriptableAnimation, using Euler angles in local space. With
 * To, it rotates from the cached localRotation to _rotation. Otherwise it rotates from _rotation
 * back to the cached localRotation. Reset applies the starting rotation for the chosen direction.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TweenRotate", menuName = "Scriptable Objects/Building Animations/Tween Rotate")]
public class TweenRotateScriptableAnimation : TweenScriptableAnimation
{
    [SerializeField]
    private Vector3 _rotation;
    [SerializeField]
    private MovementType _movementType;
    [SerializeField]
    private RotateMode _rotateMode;

    /// <summary>
    /// _rotateMode is passed through to DOLocalRotate, and the duration is scaled by
    /// durationMultiplier.
    /// </summary>
    protected override Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
    {
        return _movementType == MovementType.To ? cgo.gameObject.transform.DOLocalRotate(_rotation, _duration * durationMultiplier, _rotateMode) : cgo.gameObject.transform.DOLocalRotate(cgo.localRotation, _duration * durationMultiplier, _rotateMode);
    }

    public override void Reset(CachedGameObject cgo)
    {
        if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localRotation = Quaternion.Euler(cgo.localRotation);
        }
        else
        {
            cgo.gameObject.transform.localRotation = Quaternion.Euler(_rotation);
        }
    }
}
