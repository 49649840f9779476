/*
 * Style asset that swaps a text element's font, and then its material, for assets named in the
 * fonts asset bundle. If that bundle isn't loaded yet or the font isn't found, the element is left
 * unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "newFont", menuName = "TextStyles/BundleAsset", order = 7)]
public class TextStyleBundleFontAsset : TextStyleBase
{
    public string fontAssetName;
    public string materialName;

    public override void ApplyStyle(TMP_Text textElement)
    {
        var loader = MonoSingleton<AssetBundlesLoader>.Instance;
        if (loader.IsAssetBundleLoaded("fonts"))
        {
            var newFont = loader.GetBundleAssetByName<TMP_FontAsset>("fonts", fontAssetName, true);
            if (newFont != null)
            {
                textElement.font = newFont;
                
                // The material is looked up only after a font was found, and a missing material
                // keeps the element's current one.
                var material = loader.GetBundleAssetByName<Material>("fonts", materialName, true);
                if (material != null)
                {
                    textElement.material = material;
                }
            }
        }
    }
}
