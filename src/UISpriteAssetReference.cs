/*
 * Sets the sprite of the Image on the same object from the main reference. It logs an error and
 * leaves the image unchanged when the Image or the sprite is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAssetReference : BaseAssetReference
{
    public override bool NeedLoad()
    {
        return true;
    }

    public override void LoadObject()
    {
        Image img = GetComponent<Image>();
        if (img == null)
        {
            Debug.LogError("image component is null");
            return;
        }

        Sprite sprite = GetAssetObject<Sprite>();
        if (sprite == null)
        {
            Debug.LogError("sprite is null",gameObject);
            return;
        }

        img.sprite = sprite;
    }

    public override AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }
}
