/*
 * Picks the offer element prefab whose variant name equals the current thematic skin name from
 * game settings. The first match wins, and null is returned when variants is null or nothing
 * matches.
 */
using System;

[Serializable]
public class UIThematicOfferVariants
{
    public UIThematicOfferVariant[] variants;

    public UIThematicOfferVariants()
    {
    }

    public UINewBankOfferElement GetThematicPrefab()
    {
        if (this.variants == null)
        {
            return null;
        }
        string currentTematicSkinName = ResourceManager.GetGameSettings().GetCurrentTematicSkinName();
        for (int i = 0; i < this.variants.Length; i++)
        {
            if (currentTematicSkinName.Equals(this.variants[i].name))
            {
                return this.variants[i].element;
            }
        }
        return null;
    }
}
