/*
 * Component holding one Inspector-assigned RectTransform field named as a start position.
 */
using UnityEngine;

public class UIAnimRewardElement : MonoBehaviour
{
    public RectTransform startPosition;
}
