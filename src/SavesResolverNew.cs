/*
 * Reconciles local and server saves and tracks its progress in CurrentResolveStatus, which
 * ServerStorage reads to hold back or redirect uploads while a resolve runs. Each public entry
 * point picks a ResolveType and an AutoMergeBehaviour. ResolveSaves marks the status and requests
 * the server copy. OnGetSavesFromServer then compares that copy with the local SavesData and
 * either settles at once or opens the resolve popup. The status returns to Resolved before the
 * result callback runs. When the server copy wins outside the start screen, the garden is reloaded
 * and the caller's callback waits for OnGardenLoaded.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SavesResolverNew
{
    public enum ResolveResult
    {
        KeepLocalSaves,
        GetServerSaves
    }

    public enum ResolveStatus
    {
        Resolved,
        ResolvingSaves,
        ResolvingSavesOnMismatch,
        ResolvingSavesOnInternetBecameAvailable
    }

    public enum ResolveType
    {
        OnStart,
        OnMap,
        OnMismatch,
        OnInternetBecameAvailable
    }

    public enum AutoMergeBehaviour
    {
        KeepLocalSaves,
        GetServerSaves,
        Disabled
    }

    /// <summary>
    /// Starts as Resolved, the enum's first member. It holds a Resolving value from the server
    /// request until the result or the popup choice arrives.
    /// </summary>
    public SavesResolverNew.ResolveStatus CurrentResolveStatus { get; private set; }

    public void ResolveSavesOnStart(Action<SavesResolverNew.ResolveResult> callback)
    {
        // On start, a player not logged in to Facebook keeps local saves automatically; otherwise
        // the popup appears only if level or coins differ.
        ResolveSaves(SavesResolverNew.ResolveType.OnStart, SavesResolverNew.AutoMergeBehaviour.KeepLocalSaves,
            callback);
    }

    public void ResolveSaveOnMap(Action<SavesResolverNew.ResolveResult> callback)
    {
        // On the start screen there is no map to reload, so local saves are kept without
        // contacting the server.
        if (SceneManager.GetActiveScene().name == "GameStart")
        {
            callback(SavesResolverNew.ResolveResult.KeepLocalSaves);
            return;
        }

        ResolveSaves(SavesResolverNew.ResolveType.OnMap, SavesResolverNew.AutoMergeBehaviour.KeepLocalSaves,
            new Action<SavesResolverNew.ResolveResult>(x =>
            {
                if (x == SavesResolverNew.ResolveResult.GetServerSaves)
                {
                    // The callback is parked on OnGardenLoaded before LoadGarden and Reset, so the
                    // caller hears GetServerSaves only after the garden reload.
                    MonoSingleton<GameController>.Instance.OnGardenLoaded =
                        delegate { callback(SavesResolverNew.ResolveResult.GetServerSaves); };
                    MonoSingleton<SceneLoader>.Instance.LoadGarden();
                    MonoSingleton<GameController>.Instance.Reset();
                    return;
                }

                callback(x);
            }));
    }

    public void ResolveSaveOnMismatch(Action<SavesResolverNew.ResolveResult> callback)
    {
        if (SceneManager.GetActiveScene().name == "GameStart")
        {
            callback(SavesResolverNew.ResolveResult.KeepLocalSaves);
            return;
        }

        // Disabled auto-merge means a mismatch reaches the popup whenever both saves exist, even
        // if level and coins agree.
        ResolveSaves(SavesResolverNew.ResolveType.OnMismatch, SavesResolverNew.AutoMergeBehaviour.Disabled,
            new Action<SavesResolverNew.ResolveResult>(x =>
            {
                if (x == SavesResolverNew.ResolveResult.GetServerSaves)
                {
                    MonoSingleton<GameController>.Instance.OnGardenLoaded =
                        delegate { callback(SavesResolverNew.ResolveResult.GetServerSaves); };
                    MonoSingleton<SceneLoader>.Instance.LoadGarden();
                    MonoSingleton<GameController>.Instance.Reset();
                    return;
                }

                callback(x);
            }));
    }

    public void ResolveSaveOnInternetBecameAvailable(Action<SavesResolverNew.ResolveResult> callback)
    {
        if (SceneManager.GetActiveScene().name == "GameStart")
        {
            callback(SavesResolverNew.ResolveResult.KeepLocalSaves);
            return;
        }

        // Being a mismatch type, this auto-keeps local saves only when level and coins agree,
        // whatever the Facebook login state.
        ResolveSaves(SavesResolverNew.ResolveType.OnInternetBecameAvailable,
            SavesResolverNew.AutoMergeBehaviour.KeepLocalSaves,
            new Action<SavesResolverNew.ResolveResult>(x =>
            {
                if (x == SavesResolverNew.ResolveResult.GetServerSaves)
                {
                    MonoSingleton<GameController>.Instance.OnGardenLoaded =
                        delegate { callback(SavesResolverNew.ResolveResult.GetServerSaves); };
                    MonoSingleton<SceneLoader>.Instance.LoadGarden();
                    MonoSingleton<GameController>.Instance.Reset();
                    return;
                }

                callback(x);
            }));
    }

    private bool IsMismatchResolveType(SavesResolverNew.ResolveType type)
    {
        // OnMismatch and OnInternetBecameAvailable count as mismatch types; OnStart and OnMap do
        // not.
        return type != SavesResolverNew.ResolveType.OnStart && type != SavesResolverNew.ResolveType.OnMap;
    }

    private bool IsAutoMergeRequired(SavesResolverNew.ResolveType type)
    {
        // True only for OnStart or OnMap with no Facebook login, which lets local saves win
        // without a comparison.
        return !this.IsMismatchResolveType(type) && !FacebookActions.IsFacebookLoggedIn();
    }

    private void ResolveSaves(SavesResolverNew.ResolveType type,
        SavesResolverNew.AutoMergeBehaviour autoMergeBehaviour, Action<SavesResolverNew.ResolveResult> callback)
    {
        // Mismatch types get their own status, so ServerStorage.PostSave can restart the same kind
        // of resolve instead of dropping the upload.
        switch (type)
        {
            case SavesResolverNew.ResolveType.OnMismatch:
                CurrentResolveStatus = SavesResolverNew.ResolveStatus.ResolvingSavesOnMismatch;
                break;
            case SavesResolverNew.ResolveType.OnInternetBecameAvailable:
                CurrentResolveStatus = SavesResolverNew.ResolveStatus.ResolvingSavesOnInternetBecameAvailable;
                break;
            default:
                CurrentResolveStatus = SavesResolverNew.ResolveStatus.ResolvingSaves;
                break;
        }

        GlobalStorageController.Instance.ServerStorage.GetSavesFromServer(delegate(JSONClass resp)
        {
            OnGetSavesFromServer(resp, type, autoMergeBehaviour, callback);
        });
    }

    private void OnGetSavesFromServer(JSONClass resp, SavesResolverNew.ResolveType type,
        SavesResolverNew.AutoMergeBehaviour autoMergeBehaviour, Action<SavesResolverNew.ResolveResult> callback)
    {
        SavesData localSavesData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
        // Local SavesData is round-tripped through serialization into SimpleJSON so both copies
        // can be read through the same Progress paths.
        JSONClass localSaves = localSavesData != null ? JSONNode.Parse(SerializationUtils.Serialize(localSavesData)).AsObject : null;
        if (resp == null)
        {
            CurrentResolveStatus = SavesResolverNew.ResolveStatus.Resolved;
            // With no server copy, start and map resolves upload local saves to seed the server,
            // while mismatch types do not post; the result is KeepLocalSaves either way.
            if (!this.IsMismatchResolveType(type) && localSaves != null)
            {
                GlobalStorageController.Instance.ServerStorage.PostSave(localSaves);
            }

            callback(SavesResolverNew.ResolveResult.KeepLocalSaves);
            return;
        }

        if (localSaves == null)
        {
            CurrentResolveStatus = SavesResolverNew.ResolveStatus.Resolved;
            // With no local save, the server copy is deserialized into SavesData and written
            // locally without a prompt.
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(SerializationUtils.Deserialize<SavesData>(resp.ToString()));
            callback(SavesResolverNew.ResolveResult.GetServerSaves);
            return;
        }

        // Example: OnMap with KeepLocalSaves and Facebook logged in, server level 12 with 300
        // coins against local 12 with 300 coins matches, so local is posted and kept. With 250
        // local coins the popup opens instead.
        if (autoMergeBehaviour == SavesResolverNew.AutoMergeBehaviour.KeepLocalSaves &&
            (IsAutoMergeRequired(type) || IsSavesMainDataMatch(localSaves, resp)))
        {
            CurrentResolveStatus = SavesResolverNew.ResolveStatus.Resolved;
            GlobalStorageController.Instance.ServerStorage.PostSave(localSaves);
            callback(SavesResolverNew.ResolveResult.KeepLocalSaves);
        }
        else
        {
            ShowResolvePopup(localSaves, resp, type, callback);
        }
    }

    private void ShowResolvePopup(JSONClass localSaves, JSONClass serverSaves, SavesResolverNew.ResolveType type,
        Action<SavesResolverNew.ResolveResult> callback)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SHOW RESOLVE POPUP !");
        }

        int asInt = serverSaves["Progress"]["Match3Level"].AsInt;
        int asInt2 = localSaves["Progress"]["Match3Level"].AsInt;
        int asInt3 = serverSaves["Progress"]["Coins"].AsInt;
        int asInt4 = localSaves["Progress"]["Coins"].AsInt;
        // Local values fill the current labels and server values fill the server labels;
        // SetMainData receives the same pairs in that order.
        UISavesResolver window =
            UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
        Debug.Log(window.CurrentState);
        window.OpenWindow();
        window.currentCoinsText.text = asInt4.ToString();
        window.currentLevelText.text = asInt2.ToString();
        window.serverCoinsText.text = asInt3.ToString();
        window.serverLevelText.text = asInt.ToString();
        window.SetMainData(new SavesMainData { level = asInt2, coins = asInt4 }, new SavesMainData { level = asInt, coins = asInt3 });
        // Mismatch resolves use their own title and description text.
        if (type == SavesResolverNew.ResolveType.OnMismatch)
        {
            window.titleText.text = Language.Get("SavesResolver.TitleMismatch", "Common");
            window.descText.text = Language.Get("SavesResolver.DescMismatch", "Common");
        }
        else
        {
            window.titleText.text = Language.Get("SavesResolver.Title", "Common");
            window.descText.text = Language.Get("SavesResolver.ServerDescription", "Common");
        }

        // The status stays at its Resolving value until the player picks, so uploads are held back
        // or redirected while the popup is open.
        window.SelectCallBack = delegate(bool stayCurrentSaves)
        {
            CurrentResolveStatus = SavesResolverNew.ResolveStatus.Resolved;
            if (stayCurrentSaves)
            {
                GlobalStorageController.Instance.ServerStorage.PostSave(localSaves);
            }
            else
            {
                GlobalStorageController.Instance.LocalStorage.SaveUserProgress(SerializationUtils.Deserialize<SavesData>(serverSaves.ToString()));
            }

            callback(stayCurrentSaves
                ? SavesResolverNew.ResolveResult.KeepLocalSaves
                : SavesResolverNew.ResolveResult.GetServerSaves);
        };
    }

    /// <summary>
    /// Two saves match when both Match3Level and Coins are equal; no other fields are compared.
    /// </summary>
    private bool IsSavesMainDataMatch(JSONClass localSaves, JSONClass serverSaves)
    {
        int asInt = serverSaves["Progress"]["Match3Level"].AsInt;
        int asInt2 = localSaves["Progress"]["Match3Level"].AsInt;
        int asInt3 = serverSaves["Progress"]["Coins"].AsInt;
        int asInt4 = localSaves["Progress"]["Coins"].AsInt;
        return asInt == asInt2 && asInt3 == asInt4;
    }
}
