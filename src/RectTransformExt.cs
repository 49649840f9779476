/*
 * Extension that builds a world-space rect for a RectTransform, scaling its local size by a given
 * canvas scale.
 */
using UnityEngine;
 
public static class RectTransformExt
{
	public static Rect GetWorldRect(this RectTransform rt, Vector2 canvasScale)
	{
		Vector3[] corners = new Vector3[4];
		rt.GetWorldCorners(corners);
 
		// GetWorldCorners fills bottom-left first, so the rect is anchored at the bottom-left
		// world corner.
		Vector3 position = corners[0];
 
		// Scale by canvas size ! 
		Vector2 size = new Vector2(
			canvasScale.x * rt.rect.size.x, 
			canvasScale.y * rt.rect.size.y);
 
		return new Rect(position, size);
	}
}
