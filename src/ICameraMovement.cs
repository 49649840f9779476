using UnityEngine;

/// <summary>
/// One way of carrying the camera toward its target: called every frame while the camera is away
/// from the target, it returns the camera's next position on its plane.
/// </summary>
public interface ICameraMovement {
    Vector2 Move(Transform currentTransform, Vector2 targetPosition);
}
