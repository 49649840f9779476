/*
 * Every frame this UI element moves to a target's world position, then its anchored y is clamped
 * between _minValue and _maxValue, so only vertical placement is limited.
 */
using UnityEngine;

public class UIPurchaser : MonoBehaviour
{
    [SerializeField] private Transform _target;
    [SerializeField] private float _minValue;
    [SerializeField] private float _maxValue;

    private void Start()
    {
        Purchase();
    }

    private void Update()
    {
        Purchase();
    }

    private void Purchase()
    {
        transform.position = _target.position;
        // Relies on this object being a RectTransform for both the read and the write-back.
        Vector2 tempRect = (transform as RectTransform).anchoredPosition;
        tempRect.y = Mathf.Clamp(tempRect.y, _minValue, _maxValue);
        (transform as RectTransform).anchoredPosition = tempRect;
    }
}
