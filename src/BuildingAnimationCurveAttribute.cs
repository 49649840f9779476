/*
 * Property attribute holding a label and a CurveColor for an inspector drawer.
 */
using UnityEngine;

public class BuildingAnimationCurveAttribute : PropertyAttribute
{
    public string label;

    public CurveColor color;
}
