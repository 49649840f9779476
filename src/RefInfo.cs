using System;

/// <summary>
/// Where an asset reference points: an asset in a bundle, or (bundleName empty) an entry of the
/// "AssetReferences" resources found by assetName.
/// </summary>
[Serializable]
public struct RefInfo
{
    public string bundleName;
    public string assetName;
}
