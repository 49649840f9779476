/*
 * Keeps a UI element over a world point on the map. On every Update it projects the target
 * position through the cached main camera. It then scales the screen point into the parent rect,
 * and optionally clamps it inside a border rect. Subclasses set the target with SetTarget and can
 * hook in through UpdateState or by overriding Update. The camera and the border choice are read
 * once in Awake.
 */
using UnityEngine;

public class UIMapAttachedElement : MonoBehaviour
{
    public RectTransform parentRectTransform;
    public RectTransform bordersRectTransform;
    public RectTransform elementRectTransform;

    private bool _useBordersRect;

    public CameraController _cachedCameraController;
    private Transform _targetTransform;
    private Vector3 _offset;

    private void Awake()
    {
        _cachedCameraController = MonoSingleton<GameController>.Instance.GetMainCamera();
        // This uses Unity's object-to-bool conversion, so it is true only if a borders rect was
        // assigned before Awake.
        _useBordersRect = bordersRectTransform;
    }

    public void SetTarget(Transform targetTransform, Vector3 offset = new Vector3())
    {
        _targetTransform = targetTransform;
        _offset = offset;
    }

    protected Vector3 GetMapPosition()
    {
        // With no target, the offset is used as an absolute world position.
        if (_targetTransform == null)
            return _offset;
        return _targetTransform.position + _offset;
    }

    protected virtual void UpdateState()
    {
        UpdatePosition();
    }


    private void UpdatePosition()
    {
        // Positioning is skipped entirely until a camera controller with a main camera is
        // available.
        if (_cachedCameraController == null || _cachedCameraController.MainCamera == null)
        {
            return;
        }

        Vector3 pos2D = GetMapPosition();
        var screenPos = _cachedCameraController.MainCamera.WorldToScreenPoint(pos2D);
        var rT = transform as RectTransform;

        var pRect = parentRectTransform.rect;

        if (rT != null)
        {
            // This converts screen pixels to parent units. With a parent 1080 wide on a 2160-pixel
            // screen, screen x 1080 becomes 540.
            rT.anchoredPosition = new Vector2(pRect.width * screenPos.x / Screen.width,
                pRect.height * screenPos.y / Screen.height);

            if (_useBordersRect)
            {
                var bRect = bordersRectTransform.rect;
                var msgRect = elementRectTransform.rect;

                // The element's box is kept inside the borders. With width 1000, offsetMin.x 20,
                // offsetMax.x -20 and an element 200 wide, x stays between 20 and 780.
                var x = Mathf.Clamp(rT.anchoredPosition.x, bordersRectTransform.offsetMin.x,
                    bRect.width + bordersRectTransform.offsetMax.x - msgRect.width);
                var y = Mathf.Clamp(rT.anchoredPosition.y, bordersRectTransform.offsetMin.y,
                    bRect.height - bordersRectTransform.offsetMax.y - msgRect.height);

                rT.anchoredPosition = new Vector2(x, y);
            }
        }
    }

    public virtual void Update()
    {
        UpdateState();
    }
}
