using UnityEngine;

/// <summary>
/// Slides the camera from where it stood when the movement began toward the target, along a curve:
/// the curve maps the seconds since the start to the share of the way covered (0 = start, 1 = target).
/// </summary>
public class AnimCurveCameraMovement : ICameraMovement {
    private Vector2 _startPosition;
    private AnimationCurve _curve;
    private float _elapsed;

    public AnimCurveCameraMovement(Vector2 startPosition, AnimationCurve curve) {
        _startPosition = startPosition;
        _curve = curve;
        _elapsed = 0f;
    }

    public Vector2 Move(Transform currentTransform, Vector2 targetPosition) {
        _elapsed += Time.deltaTime;
        return _startPosition + (targetPosition - _startPosition) * _curve.Evaluate(_elapsed);
    }
}
