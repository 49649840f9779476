/*
 * Fills in missing TextMesh Pro font atlases for one language from asset bundles. A serialized
 * table maps each language to a font asset, a bundle and a texture name. The static entry point
 * finds the bundle for a language and loads only when the bundle loader exists and reports that
 * bundle as loaded. Separately, it caches one material copy per source material.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FontTexturesLoader : ScriptableObject
{
    [SerializeField]
    private LanguageFont[] _languageFonts;

    /// <summary>
    /// Keyed by the source material's instance ID, so repeated calls return the same copy instead
    /// of instantiating a new one.
    /// </summary>
    private Dictionary<int, Material> _editorMaterials = new Dictionary<int, Material>();

    [System.Serializable]
    private struct LanguageFont
    {
		public LanguageCode langCode;
        public TMP_FontAsset fontAsset;
        public string bundleName;
        public string textureName;

        public void LoadFontTexture()
        {
            // An atlas that is already assigned is kept, so calling this again does nothing.
            if (fontAsset.atlas == null )
            {
                fontAsset.atlas = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Texture2D>(bundleName, textureName, false);
            }
        }
    }

    public static void TryLoadFontTextures(LanguageCode langCode)
    {
        FontTexturesLoader loader = ResourceManager.GetFontTextureLoader();

        string bundleName = loader.GetBundleNameByLanguageCode(langCode);

		// Languages with no table entry are skipped.
		if(bundleName == null)
		{
			return;
		}
		
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName))
        {
            loader.LoadFontTextures(langCode);
        }
    }
	
	public string GetBundleNameByLanguageCode(LanguageCode langCode)
	{		
		for(int i = 0; i < _languageFonts.Length; i++)
		{
			if(_languageFonts[i].langCode == langCode)
			{
				return _languageFonts[i].bundleName;
			}
		}
		
		return null;
	}

    public Material GetEditorMaterial(Material material)
    {
        int materialInstanceId = material.GetInstanceID(); 

        if (_editorMaterials.ContainsKey(materialInstanceId) == false)
        {
            _editorMaterials.Add(materialInstanceId, Instantiate(material));
        }

        return _editorMaterials[materialInstanceId];
    }

    private void LoadFontTextures(LanguageCode langCode)
    {
        for(int i = 0; i < _languageFonts.Length; i++)
        {			
			if(_languageFonts[i].langCode == langCode)
			{
                // Only the first entry for a language is loaded, which matches
                // GetBundleNameByLanguageCode also returning the first match.
                _languageFonts[i].LoadFontTexture();
                break;
            }
        }
    }
}
