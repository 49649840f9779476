/*
 * Base for components that fetch a Unity object into their own UI element. Subclasses decide
 * whether to load and how to apply the object, and resolve it through GetAssetObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public abstract class BaseAssetReference : MonoBehaviour
{
    public enum AssetType
    {
        Sprite,
        TextMesh
    }

    /// <summary>
    /// Инфо о референсе основного объекта
    /// </summary>
    public RefInfo MainInfo;

    public abstract bool NeedLoad();

    public abstract void LoadObject();

    public abstract AssetType GetAssetType();

    public T GetAssetObject<T>() where T : Object
    {
        return GetAssetObject<T>(MainInfo);
    }

    public T GetAssetObject<T>(RefInfo refInfo) where T : Object
    {
        // Only the no-bundle case is handled: with an empty bundle name and a set asset name, the
        // object comes from the AssetReferenceSO resource of that name. An object of the wrong
        // type gives null through the as cast, and any RefInfo that names a bundle gives null.
        if (string.IsNullOrEmpty(refInfo.bundleName) && !string.IsNullOrEmpty(refInfo.assetName))
        {
            AssetReferenceSO referenceSo = ResourceManager.GetResource<AssetReferenceSO>("AssetReferences", refInfo.assetName);
            if (referenceSo == null)
            {
                Debug.LogError("asset is null " + refInfo.assetName, gameObject);
                return null;
            }
            return referenceSo.asset as T;
        }

        //по идее не работаем с бандлами в таких местах
        return null;
    }
}
