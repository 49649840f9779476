using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A 3D object on the map that the player taps or holds (through its collider). While the pointer is
/// held on it, OnPress runs every frame with the seconds held so far. Letting go within
/// maxClickDuration without dragging is a click (OnClick); letting go later or after dragging breaks
/// the press (OnBreakPress).
/// </summary>
public class InteractableObject3D : MonoBehaviour
{
    /// <summary>
    /// Longest hold, in seconds, that still counts as a click.
    /// </summary>
    public float maxClickDuration = 0.3f;
    /// <summary>
    /// How far, in pixels, the pointer moves before the press counts as a drag.
    /// </summary>
    public float dragThreshold = 10f;

    private bool _pressed;
    private float _pressStartTime;
    private Vector2 _pressStartPosition;
    private PointerEventData _eventData;

    protected virtual void OnMouseDown()
    {
        _pressed = true;
        _pressStartTime = Time.time;
        _pressStartPosition = Input.mousePosition;
        _eventData = new PointerEventData(null);
        _eventData.position = _pressStartPosition;
        _eventData.dragging = false;
    }

    protected virtual void Update()
    {
        if (!_pressed)
        {
            return;
        }
        UpdateEventData();
        OnPress(_eventData, Time.time - _pressStartTime);
    }

    protected virtual void OnMouseUp()
    {
        if (!_pressed)
        {
            return;
        }
        _pressed = false;
        UpdateEventData();
        if (!_eventData.dragging && Time.time - _pressStartTime <= maxClickDuration)
        {
            OnClick(_eventData);
        }
        else
        {
            OnBreakPress(_eventData);
        }
    }

    private void UpdateEventData()
    {
        _eventData.position = Input.mousePosition;
        if (Vector2.Distance(_eventData.position, _pressStartPosition) > dragThreshold)
        {
            _eventData.dragging = true;
        }
    }

    public virtual void OnClick(PointerEventData eventData)
    {
    }

    public virtual void OnPress(PointerEventData eventData, float pressDuration)
    {
    }

    public virtual void OnBreakPress(PointerEventData eventData)
    {
    }
}
