/*
 * Fills the attached Image with a sprite from an asset bundle. It tries once in Awake, and if the
 * bundle is not yet loaded, LoadSprite can be called again later.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UISpriteLoader : MonoBehaviour
{
    [SerializeField]
    private string _bundleName;

    [SerializeField]
    private string _spriteName;

    [SerializeField]
    private bool _useCache;

    private bool _loaded;

    private void Awake()
    {
        LoadSprite();
    }

    public void LoadSprite()
    {
        // Once a sprite is assigned, further calls do nothing.
        if (_loaded)
        {
            return;
        }
        if (!string.IsNullOrEmpty(_spriteName))
        {
            // An empty bundle name falls back to "uibundle". An empty sprite name skips loading
            // entirely.
            string text = (string.IsNullOrEmpty(_bundleName) ? "uibundle" : _bundleName);
            Image component = GetComponent<Image>();
            if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(text))
            {
                // The loaded flag is only set when the bundle is present, so a failed attempt can
                // be retried.
                _loaded = true;
                component.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>(text, _spriteName, _useCache);
            }
        }
    }
}
