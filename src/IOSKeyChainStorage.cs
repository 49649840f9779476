/*
 * Keeps an in-memory JSON copy of values stored in the iOS keychain through KeyChainBinding. The
 * first GetData or SetData call loads the whole stored JSON, and later reads come from the copy.
 * Each write that changes a value saves the whole object back under one fixed key.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class IOSKeyChainStorage
{
    private const string FY_APP_KEY = "fyappkey";
    private JSONClass _cachedData;

    public string GetData(string key)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        return _cachedData[key];
    }

    public void SetData(string key, string data)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        // Skips the keychain write when the stored value already equals the new one.
        if (!data.Equals(_cachedData[key]))
        {
            _cachedData[key] = data;
            SaveAllData();
        }
    }

    public void RemoveAllData()
    {
        // Dropping the copy makes the next access reload from the keychain.
        _cachedData = null;
        KeyChainBinding.DeleteKeyChainData();
    }

    private JSONClass GetAllData()
    {
        JSONClass cachedData = new JSONClass();

        string appKey;
        string allData;

        KeyChainBinding.GetKeyChainData(out appKey, out allData);
        
        Debug.LogFormat("appKey = {0}", appKey);

        // With no stored app key, or if parsing throws, an empty object is returned, so reads and
        // writes start fresh.
        if (appKey != null)
        {
            try
            {
                JSONNode jsonNode = JSON.Parse(allData);
                cachedData = jsonNode.AsObject;
            }
            catch (Exception e)
            {
                Debug.LogError("Cant parse keychain json! " + e.Message);
            }
        }

        return cachedData;
    }

    private void SaveAllData()
    {
        KeyChainBinding.SetKeyChainData(FY_APP_KEY, _cachedData.ToString());
    }
}
