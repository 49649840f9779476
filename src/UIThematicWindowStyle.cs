/*
 * Enables the object groups named after the current thematic skin and disables all others. A null
 * or empty skin name falls back to "default".
 */
using System;
using UnityEngine;

public class UIThematicWindowStyle : UIBaseWindowStyle
{
    [Serializable]
    public struct ThematicSkinObject
    {
        public string name;
        public GameObject[] objects;
    }
    
    [SerializeField]
    private ThematicSkinObject[] _skinObjects;

    public override void ApplyStyle()
    {
        string skin = ResourceManager.GetGameSettings().GetCurrentTematicSkinName();

        if (string.IsNullOrEmpty(skin))
            skin = "default";
        
        for (int i = 0; i < _skinObjects.Length; ++i)
        {
            ThematicSkinObject skinData = _skinObjects[i];

            // Names compare case-sensitively. Every group with a matching name is enabled, and
            // with no match all groups are disabled.
            bool isActive = skinData.name.Equals(skin);

            for (int j = 0; j < skinData.objects.Length; ++j)
            {
                skinData.objects[j].SetActive(isActive);
            }
        }
    }
}
