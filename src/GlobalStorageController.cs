/*
 * Holds one lazily created shared instance whose constructor builds a LocalStorage, a
 * ServerStorage and a SavesResolverNew together, exposed as properties that only this class sets.
 */
using GameDevWare.Serialization;
using GameDevWare.Serialization.MessagePack;
using UnityEngine;

public class GlobalStorageController
{
    private static GlobalStorageController _instance;

    public static GlobalStorageController Instance
    {
        get
        {
            // Created on the first read of Instance.
            if (_instance == null)
            {
                _instance = new GlobalStorageController();
            }
            return _instance;
        }
    }

    public LocalStorage LocalStorage { get; private set; }

    public ServerStorage ServerStorage { get; private set; }

    public SavesResolverNew SavesResolver { get; private set; }

    public GlobalStorageController()
    {
        LocalStorage = new LocalStorage();
        ServerStorage = new ServerStorage();
        SavesResolver = new SavesResolverNew();
    }
}
