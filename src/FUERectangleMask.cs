/*
 * Each frame, gives a mask material the screen-space centre and pixel size of a target rectangle,
 * so the highlight follows it. Start caches the UI canvas that Update needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUERectangleMask : MonoBehaviour
{
	public Image targetImage;

	public RectTransform rectangleRect;

	private Canvas _cachedCanvas;

	private void Start()
	{
		_cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
	}

	private void Update()
	{
		Vector2 vector = RectTransformUtility.WorldToScreenPoint(_cachedCanvas.worldCamera, rectangleRect.position);
		float x = vector.x;
		float y = vector.y;
		Vector2 sizeDelta = rectangleRect.sizeDelta;
		// Scales sizeDelta from canvas units to pixels: 100 at scale factor 2 gives 200.
		float x2 = sizeDelta.x * _cachedCanvas.scaleFactor;
		float y2 = rectangleRect.sizeDelta.y * _cachedCanvas.scaleFactor;
		targetImage.material.SetFloat("_RectCenterX", x);
		targetImage.material.SetFloat("_RectCenterY", y);
		targetImage.material.SetFloat("_RectWidth", x2);
		targetImage.material.SetFloat("_RectHeight", y2);
	}
}
