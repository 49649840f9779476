/*
 * Resolves every asset reference component under a GameObject, inactive ones included, skipping
 * those that decline to load. It then applies all text style components beneath the same object.
 */
using UnityEngine;

public static class AssetReferenceUtils
{
    /// <summary>
    /// Загружает все ассет-референсы на 
    /// </summary>
    /// <param name="go"></param>
    public static void LoadAssets(GameObject go)
    {
        BaseAssetReference[] assets = go.GetComponentsInChildren<BaseAssetReference>(true);

        for (int i = 0; i < assets.Length; i++)
        {
            if (!assets[i].NeedLoad())
            {
                continue;
            }

            assets[i].LoadObject();
        }

        //применяем стили на текстах 
        var textStyles = go.GetComponentsInChildren<TextStyleComponent>(true);
        for (int i = 0; i < textStyles.Length; i++)
        {
            textStyles[i].ApplyStyle();
        }
    }
}
