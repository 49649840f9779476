/*
 * Abstract contract for components that receive a loaded GameObject or Sprite for a full asset
 * path and can clear it again.
 */
using UnityEngine;
using System.IO;

public abstract class BaseLocationAsset : MonoBehaviour
{
    public enum LoadAssetType
    {
        GameObject,
        Sprite
    }

    public string bundleName;

    public abstract bool NeedLoad();

    public abstract void PutObject(Object obj);

    public abstract string GetFullPath();

    public abstract LoadAssetType GetLoadAssetType();

    public abstract void ClearObject();

    public string GetAssetName()
    {
        // Drops the directory and extension: "Assets/Locations/tree.prefab" gives "tree".
        return Path.GetFileNameWithoutExtension(GetFullPath());
    }
}
