/*
 * Each frame, converts circleRect's world position to screen pixels through the cached canvas
 * camera and writes that centre and a pixel radius into targetImage's material; Start must cache
 * the canvas first.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUECircleMask : MonoBehaviour
{
    public Image targetImage;
    public RectTransform circleRect;

    private Canvas _cachedCanvas;

    void Start()
    {
        _cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
    }

    void Update()
    {
        var circlePosition = RectTransformUtility.WorldToScreenPoint(_cachedCanvas.worldCamera, circleRect.position);
        var circlePositionX = circlePosition.x;
        var circlePositionY = circlePosition.y;
        // Half the rect width in canvas units, scaled to pixels: width 200 at scaleFactor 1.5
        // gives radius 150.
        var circleRadius = circleRect.rect.width * _cachedCanvas.scaleFactor * 0.5f;

        targetImage.material.SetFloat("_CircleCenterX", circlePositionX);
        targetImage.material.SetFloat("_CircleCenterY", circlePositionY);
        targetImage.material.SetFloat("_CircleRadius", circleRadius);
    }
}
