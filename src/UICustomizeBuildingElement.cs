/*
 * Pooled button that shows one building skin option, with its UI sprite loaded from the location's
 * Customization assets; the pool hooks Reset and InitPool do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingElement : MonoBehaviour, IPoolableObject
{
    public Image mainSprite;
    public Button button;
    public BuildingSkinOption SkinOption { get; private set; }

    public void SetSkin(BuildingSkinOption skinOption)
    {
        SkinOption = skinOption;
        mainSprite.sprite = ResourceManager.GetLocationAsset<Sprite>("Customization", SkinOption.UISprite, "png");
    }

    public void Reset()
    {
    }

    public void InitPool()
    {
    }
}
