/*
 * Applies the text style components of this object only, not of its children, when the reference
 * is loaded.
 */
using UnityEngine;

public class UITextMeshAssetRef : BaseAssetReference
{
    public override AssetType GetAssetType()
    {
        return AssetType.TextMesh;
    }

    public override void LoadObject()
    {
        var textStyles = GetComponents<TextStyleComponent>();

        for (int i = 0; i < textStyles.Length; i++)
        {
            textStyles[i].ApplyStyle();
        }
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
