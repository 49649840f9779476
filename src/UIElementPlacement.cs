/*
 * Holds an inspector-assigned list of RectTransform slots for other components to read.
 */
using UnityEngine;

public class UIElementPlacement : MonoBehaviour
{
    public RectTransform[] positions;
}
