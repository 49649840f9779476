/*
 * Serializable list that maps thematic skin names to window prefabs. GetThematicPrefab returns the
 * first variant whose name equals the current theme name, or null when the list is null or nothing
 * matches.
 */
using System;

[Serializable]
public class UIThematicWindowVariants
{
    public UIThematicWindowVariant[] variants;

    public UIBaseWindow GetThematicPrefab()
    {
        if (variants == null)
        {
            return null;
        }

        string thematicName = ResourceManager.GetGameSettings().GetCurrentTematicSkinName();
        for (int i = 0; i < variants.Length; i++)
        {
            // The comparison is exact and case-sensitive.
            if (thematicName.Equals(variants[i].name))
            {
                return variants[i].window;
            }
        }

        return null;
    }
}

[Serializable]
public class UIThematicWindowVariant
{
    public string name;
    public UIBaseWindow window;
}
