/*
 * Sets a sprite on the attached Image at native size and shifts the rect so the sprite's pivot
 * lands on the anchor point, unless an axis is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageWithAnchor : MonoBehaviour
{
    public bool ignoreX;

    public bool ignoreY;

    public void SetSprite(Sprite sprite)
    {
        Image component = GetComponent<Image>();
        component.sprite = sprite;
        component.SetNativeSize();
        RectTransform rectTransform = base.transform as RectTransform;
        float unitScale = UIConstants.REFERENCE_PIXELS_PER_UNIT / sprite.pixelsPerUnit;
        // The pivot in pixels is scaled to reference units and negated, and a mirrored (negative)
        // scale flips the sign. Example: if the unit scale is 1 and pivot.x is 50, the x position
        // becomes -50 at positive scale and +50 when localScale.x is -1.
        float x = (ignoreX ? rectTransform.anchoredPosition.x : ((0f - Mathf.Sign(rectTransform.localScale.x)) * sprite.pivot.x * unitScale));
        float y = (ignoreY ? rectTransform.anchoredPosition.y : ((0f - Mathf.Sign(rectTransform.localScale.y)) * sprite.pivot.y * unitScale));
        rectTransform.anchoredPosition = new Vector2(x, y);
    }
}
