/*
 * Style asset that assigns a font asset, and its material when one is given, to a text element.
 * With useFallback set, the fallback font and material are used until the asset bundle named by
 * bundleName is loaded. This also covers the case where no bundle loader exists yet.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu (fileName = "newFont", menuName = "TextStyles/Asset", order = 5)]
public class TextStyleFontAsset : TextStyleBase
{
    public TMP_FontAsset fontAsset;
    public Material material;
    public bool useFallback;
    public TMP_FontAsset fallbackFontAsset;
    public Material fallbackMaterial;
    
    public bool rightToLeftText;
    public string bundleName;

    private Material _editorMaterial;

    public override void ApplyStyle(TMP_Text textElement)
    {
        if (useFallback)
        {
            if (!IsFontBundlesLoaded())
            {
                ApplyFont(textElement, fallbackFontAsset, fallbackMaterial);
                return;
            }

            // Once the bundle is available, a material without a main texture gets the font's
            // atlas, so the glyphs have a texture to sample.
            if (material != null && material.mainTexture == null)
            {
                material.mainTexture = fontAsset.atlas;
            }
        }

        ApplyFont(textElement, fontAsset, material);
    }

    private void ApplyFont(TMP_Text textElement, TMP_FontAsset pFontAsset, Material pMat)
    {
        textElement.font = pFontAsset;
        // A null material keeps whatever font material the element already has.
        if (pMat != null)
        {
            textElement.fontMaterial = pMat;
        }
    }

    private bool IsFontBundlesLoaded()
    {
        return MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName);
    }
}
