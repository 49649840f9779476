/*
 * Talks to the save endpoints of the Server singleton: it downloads the remote save for
 * SavesResolverNew and uploads local progress one request at a time. Uploads carry the state, the
 * current language and a previous timestamp taken from the last server reply. A reply whose status
 * is not ok hands control back to the resolver. While an upload is in flight, only the most recent
 * further save is kept in _delayedSaveRequestBody and sent after the first succeeds. An account
 * change detected before either request cancels it and starts a map resolve instead.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using EncryptStringSample;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerStorage
{
    private JSONObject _delayedSaveRequestBody;
    /// <summary>
    /// Request currently with the server; while it is non-null, new saves wait in the delayed slot.
    /// </summary>
    private JSONObject _inProgressSaveRequestBody;
    private JSONObject _cachedFbPaymentIds;

    private UserAccount _lastUserAccount;

    /// <summary>
    /// Set once a date has been parsed from a server reply; it decides which resolve a rejected
    /// save starts.
    /// </summary>
    private bool _lastSaveTimeReceivedFromServer;
    private long _lastSaveTime;

    public long LastSaveTime
    {
        get
        {
            // Before a server date is known, or when a reply's date failed to parse to nonzero,
            // falls back to the current Unix time in milliseconds and keeps it.
            if (_lastSaveTime == 0)
            {
                _lastSaveTime = AppUtils.GetCurrentUnixTimestampMillis();
            }

            return _lastSaveTime;
        }
    }

    public void GetSavesFromServer(Action<JSONClass> callback)
    {
        if (CheckForUserAccountChange())
        {
            // On an account change the callback is not invoked; a map resolve is started in its
            // place.
            GlobalStorageController.Instance.SavesResolver.ResolveSaveOnMap(x => { });
            return;
        }

        MonoSingleton<Assets.Scripts.Server.Server>.Instance.GetSaves((response, error) =>
        {
            if (error != null)
            {
                callback(null);
                return;
            }

            int lv = 0;
            int coins = 0;
            JSONNode serverSave = new JSONArray();
            try
            {
                // A parse failure is swallowed, leaving lv and coins at zero.
                serverSave = JSONNode.Parse(response);
                lv = serverSave["data"]["state"]["Progress"]["Match3Level"].AsInt;
                coins = serverSave["data"]["state"]["Progress"]["Coins"].AsInt;
                long value = 0;
                long.TryParse(serverSave["data"]["date"], out value);
                _lastSaveTime = value;
                _lastSaveTimeReceivedFromServer = true;
            }
            catch (Exception)
            {
            }

            // A save with both level and coins at zero is reported as no save, the same as a
            // request error.
            if (coins == 0 && lv == 0)
            {
                callback(null);
                return;
            }


            serverSave = JSONNode.Parse(response);
            JSONClass serverSaveData = serverSave["data"]["state"].AsObject;
            callback(serverSaveData);
        });
    }

    public void PostSave(JSONClass data)
    {
        JSONObject jsonData = new JSONObject(data.ToString());
        PostSave(jsonData);
    }

    public void PostSave(JSONObject data)
    {
        if (data != null)
        {
            // During a start or map resolve the upload is dropped. During a mismatch-type resolve
            // the upload is discarded and the same resolve is started again, which fetches the
            // server copy anew.
            switch (GlobalStorageController.Instance.SavesResolver.CurrentResolveStatus)
            {
                case SavesResolverNew.ResolveStatus.ResolvingSaves:
                    return;
                case SavesResolverNew.ResolveStatus.ResolvingSavesOnInternetBecameAvailable:
                    GlobalStorageController.Instance.SavesResolver.ResolveSaveOnInternetBecameAvailable(x => { });
                    return;
                case SavesResolverNew.ResolveStatus.ResolvingSavesOnMismatch:
                    GlobalStorageController.Instance.SavesResolver.ResolveSaveOnMismatch(x => { });
                    return;
            }
            
            JSONObject requestBody = new JSONObject(JSONObject.Type.OBJECT);

            requestBody.AddField("state", data);
            string lang = Language.CurrentLanguage().ToString().ToLower();
            requestBody.AddField("lang", lang);
            requestBody.AddField("previous", LastSaveTime);

            // Only one request runs at a time; a body built now overwrites any earlier delayed
            // one.
            if (_inProgressSaveRequestBody != null)
            {
                _delayedSaveRequestBody = requestBody;
                return;
            }

            _delayedSaveRequestBody = null;
            _inProgressSaveRequestBody = requestBody;
            PostSave();
        }
    }

    private bool CheckForUserAccountChange()
    {
        if (UserAccountController.Instance.UpdateUserAccount())
        {
            Debug.Log("Account changed !");
            return true;
        }

        return false;
    }

    private void PostSave()
    {
        if (CheckForUserAccountChange())
        {
            _inProgressSaveRequestBody = null;
            _delayedSaveRequestBody = null;
            GlobalStorageController.Instance.SavesResolver.ResolveSaveOnMap(x => { });
            return;
        }

        MonoSingleton<Assets.Scripts.Server.Server>.Instance.PostSave(_inProgressSaveRequestBody, OnPostSaveCallback);
    }

    private void OnPostSaveCallback(string resp, string error)
    {
        // Cleared on every reply, including errors, so the next PostSave is sent at once rather
        // than delayed.
        _inProgressSaveRequestBody = null;
        if (error == null)
        {
            JSONNode jresp = JSONNode.Parse(resp);

            if (string.Compare(jresp["status"], "ok") == 0)
            {
                long value = 0;
                long.TryParse(jresp["data"]["date"], out value);
                _lastSaveTime = value;
                _lastSaveTimeReceivedFromServer = true;

                if (_delayedSaveRequestBody != null)
                {
                    _inProgressSaveRequestBody = _delayedSaveRequestBody;
                    _delayedSaveRequestBody = null;

                    // The delayed body was built with the older timestamp, so previous is
                    // refreshed to the date just returned before it is sent.
                    _inProgressSaveRequestBody.SetField("previous", LastSaveTime);

                    PostSave();
                }
            }
            else
            {
                // A rejected save drops any queued one. With a known server date it starts a
                // mismatch resolve, otherwise an internet-became-available resolve.
                _delayedSaveRequestBody = null;
                Debug.Log($"MISMATCH! {_lastSaveTimeReceivedFromServer} {resp}");
                if (_lastSaveTimeReceivedFromServer)
                {
                    GlobalStorageController.Instance.SavesResolver.ResolveSaveOnMismatch(x => { });
                }
                else
                {
                    GlobalStorageController.Instance.SavesResolver.ResolveSaveOnInternetBecameAvailable(x => { });
                }
            }
        }


        bool isDebugMode = ResourceManager.GetGeneralSettings().DebugMode;
        if (isDebugMode)
        {
            Debug.Log(resp);
        }
    }

    private JSONObject GetFBPaymentIds()
    {
        // Builds the id list only when the payment system is the Facebook one; an empty list or
        // any other system yields null.
        FBPaymentSystem fbPaymentSystem =
            MonoSingleton<IapController>.Instance.PaymentSystem as FBPaymentSystem;
        JSONObject fbPaymentIds = new JSONObject();
        if (fbPaymentSystem != null)
        {
            int count = fbPaymentSystem.PaymentIds.Count;
            int i = 0;
            while (i < count)
            {
                fbPaymentIds.Add(fbPaymentSystem.PaymentIds[i]);
                i++;
            }

            if (count > 0)
            {
                return fbPaymentIds;
            }
        }

        return null;
    }
}
