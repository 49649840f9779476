/*
 * Places a fragment view at its origin's point and shows the origin's sprite at native size;
 * Origin must be set before UpdateFragment is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPhotoFragment : UIObject<PhotoFragment>
{
    public Image fragmentImage;

    public void UpdateFragment()
    {
        var rt = transform as RectTransform;
        rt.anchoredPosition = new Vector2(Origin.PointX, Origin.PointY);
        fragmentImage.sprite = Origin.Sprite;
        fragmentImage.SetNativeSize();
    }
}
