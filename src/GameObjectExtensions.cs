/*
 * Shifts a vector along one axis chosen by a DOTween axis constraint.
 */
using DG.Tweening;
using UnityEngine;

public static class GameObjectExtensions
{
    public static Vector3 AddOffset(this Vector3 startPosition, AxisConstraint axis, float offset)
    {
        // Only X, Y or Z move the vector; any other constraint returns it unchanged. Example:
        // (1,2,3) with Y and 0.5 gives (1,2.5,3).
        switch (axis)
        {
            case AxisConstraint.X:
                startPosition = new Vector3(startPosition.x + offset, startPosition.y, startPosition.z);
                break;
            case AxisConstraint.Y:
                startPosition = new Vector3(startPosition.x, startPosition.y + offset, startPosition.z);
                break;
            case AxisConstraint.Z:
                startPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z + offset);
                break;
        }
        return startPosition;
    }
}
