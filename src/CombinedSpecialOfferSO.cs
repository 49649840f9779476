/*
 * A special-offer asset that also names a mini-pack element; GetMiniPackElementPrefab loads that
 * object from the "uibundle" asset bundle and returns its UISpecialOfferElement component.
 */
using SimpleJSON;
using UnityEngine;

public class CombinedSpecialOfferSO : SpecialOfferSO
{
    public string miniPackElementName;

    public UISpecialOfferElement GetMiniPackElementPrefab()
    {
        return MonoSingleton<AssetBundlesLoader>.Instance
            .GetBundleAssetByName<GameObject>("uibundle", miniPackElementName, true)
            .GetComponent<UISpecialOfferElement>();
    }
}
