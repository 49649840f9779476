/*
 * Compares the encrypted local save file with the copy returned by the server and settles which
 * becomes the active progress in _userProgress. Two saves count as matching when both Match3Level
 * and Coins agree. Otherwise a resolve window shows both pairs, and its SelectCallBack applies the
 * player's choice. Picking the server copy rewrites the local file, while keeping the local copy
 * posts it back to the server. GetUserProgress returns null until one of the resolve paths assigns
 * the field.
 */
using System;
using System.IO;
using System.Text;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using EncryptStringSample;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SavesResolver
{
    public static bool DontEncryptSaves;

    private static JSONClass _userProgress;

    public static JSONClass GetUserProgress()
    {
        return _userProgress;
    }


    /// <summary>
    /// Startup resolve with four outcomes. With no server save, local progress is kept and uploaded
    /// if present. With no local save, the server copy is adopted and written to disk. Equal level
    /// and coins adopt the server copy without writing it. Any difference opens the window, and
    /// readyAction then waits for the player's answer.
    /// </summary>
    public static void ReadAndSelectSaves(Action readyAction)
    {
        JSONClass localSaves = GetLocalSaves();

        GetSavesFromServer(delegate(JSONClass response)
        {
            if (response == null)
            {
                _userProgress = localSaves;
                // Without a server copy there is nothing to compare, so existing local progress is
                // pushed up to seed the server.
                if (localSaves != null)
                {
                    MonoSingleton<Assets.Scripts.Server.Server>.Instance.PostSave(_userProgress.ToString());
                }

                readyAction();
            }
            else if (localSaves == null)
            {
                SaveUserProgress(response.ToString());
                _userProgress = response;
                readyAction();
            }
            else
            {
                // Example: server level 40 with 900 coins against local level 40 with 750 coins
                // differs in coins, so the window opens even though the levels agree.
                int serverLevel = response["Progress"]["Match3Level"].AsInt;
                int localLevel = localSaves["Progress"]["Match3Level"].AsInt;
                int serverCoins = response["Progress"]["Coins"].AsInt;
                int localCoins = localSaves["Progress"]["Coins"].AsInt;
                if (serverLevel == localLevel && serverCoins == localCoins)
                {
                    _userProgress = response;
                    readyAction();
                }
                else
                {
                    UISavesResolver window = CreateResolveWindow(localLevel, localCoins, serverLevel, serverCoins);
                    window.SelectCallBack = delegate(bool stayCurrentSaves)
                    {
                        if (!stayCurrentSaves)
                        {
                            SaveUserProgress(response.ToString());
                            _userProgress = response;
                            readyAction();
                        }
                        else
                        {
                            _userProgress = localSaves;
                            MonoSingleton<Assets.Scripts.Server.Server>.Instance.PostSave(_userProgress.ToString());
                            readyAction();
                        }
                    };
                }
            }
        });
    }

    /// <summary>
    /// In-game resolve that compares the server copy against the live StorageController values
    /// rather than the file. On the GameStart scene it goes straight to readyAction. readyAction
    /// may be null here, so the direct calls to it are guarded.
    /// </summary>
    public static void ResolveSavesOnMap(Action readyAction)
    {
        if (SceneManager.GetActiveScene().name == "GameStart")
        {
            readyAction();
            return;
        }

        int actualLevel = MonoSingleton<StorageController>.Instance.Progress.Match3Level;
        int actualCoins = MonoSingleton<StorageController>.Instance.Progress.Coins;
        JSONClass localSaves = GetLocalSaves();

        GetSavesFromServer(delegate(JSONClass response)
        {
            if (response == null && localSaves != null)
            {
                MonoSingleton<Assets.Scripts.Server.Server>.Instance.PostSave(localSaves.ToString());
                _userProgress = localSaves;
                if (readyAction != null)
                {
                    readyAction();
                }
            }
            else if (response == null)
            {
                if (readyAction != null)
                {
                    readyAction();
                }
            }
            else if (localSaves == null)
            {
                SaveUserProgress(response.ToString());
                _userProgress = response;
                // Adopting server progress mid-session reloads the garden and resets the game
                // controller. readyAction is handed to OnGardenLoaded, so it fires after the
                // reload instead of now.
                MonoSingleton<GameController>.Instance.OnGardenLoaded = readyAction;
                MonoSingleton<SceneLoader>.Instance.LoadGarden();
                MonoSingleton<GameController>.Instance.Reset();
            }
            else
            {
                int serverLevel = response["Progress"]["Match3Level"].AsInt;
                int serverCoins = response["Progress"]["Coins"].AsInt;
                if (serverLevel == actualLevel && serverCoins == actualCoins)
                {
                    if (readyAction != null)
                    {
                        readyAction();
                    }
                }
                else
                {
                    UISavesResolver window = CreateResolveWindow(actualLevel, actualCoins, serverLevel, serverCoins);
                    window.SelectCallBack = delegate(bool stayCurrentSaves)
                    {
                        if (!stayCurrentSaves)
                        {
                            SaveUserProgress(response.ToString());
                            _userProgress = response;
                            MonoSingleton<GameController>.Instance.OnGardenLoaded = readyAction;
                            MonoSingleton<SceneLoader>.Instance.LoadGarden();
                            MonoSingleton<GameController>.Instance.Reset();
                        }
                        else
                        {
                            _userProgress = localSaves;
                            MonoSingleton<Assets.Scripts.Server.Server>.Instance.PostSave(_userProgress.ToString());
                            if (readyAction != null)
                            {
                                readyAction();
                            }
                        }
                    };
                }
            }
        });
    }

    /// <summary>
    /// Only a missing server response changes state: local saves become the active progress, and no
    /// callback is raised.
    /// </summary>
    public static void ResolveSaves()
    {
        JSONClass localSaves = GetLocalSaves();

        GetSavesFromServer(delegate(JSONClass response)
        {
            if (response == null)
            {
                _userProgress = localSaves;
            }
        });
    }

    /// <summary>
    /// Opens the shared SavesResolverWindow and fills its four labels; callers attach
    /// SelectCallBack to the returned window.
    /// </summary>
    private static UISavesResolver CreateResolveWindow(int localLevel, int localCoins, int serverLevel, int serverCoins)
    {
        UISavesResolver window =
            UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
        window.OpenWindow();
        window.currentCoinsText.text = localCoins.ToString();
        window.currentLevelText.text = localLevel.ToString();
        window.serverCoinsText.text = serverCoins.ToString();
        window.serverLevelText.text = serverLevel.ToString();
        return window;
    }

    /// <summary>
    /// Reads data.json under the persistent data path as UTF-8, decrypts it with StringCipher and
    /// parses it. A missing file or a failed decrypt or parse leaves the empty JSONArray in place.
    /// Because AsObject of an array is null, callers get null when there is no usable local save.
    /// </summary>
    private static JSONClass GetLocalSaves()
    {
        JSONNode result = new JSONArray();

        if (File.Exists(Application.persistentDataPath + "/data.json"))
        {
            string text = Encoding.UTF8.GetString(File.ReadAllBytes(Application.persistentDataPath + "/data.json"));

            try
            {
                text = StringCipher.Decrypt(text, "<save-encryption-key>");
                result = JSONNode.Parse(text);
            }
            catch (Exception)
            {
                Debug.LogError("Cant decrypt saves!");
            }
        }

        return result.AsObject;
    }

    private static void GetSavesFromServer(Action<JSONClass> response)
    {
        MonoSingleton<Assets.Scripts.Server.Server>.Instance.GetSaves(response);
    }

    public static void SaveUserProgress(string data)
    {
        // Uses the same cipher and key that GetLocalSaves decrypts with, so the two must change
        // together.
        data = StringCipher.Encrypt(data, "<save-encryption-key>");
        WriteLocalSaves(Encoding.UTF8.GetBytes(data));
    }

    private static void WriteLocalSaves(byte[] bytes)
    {
        // A zero-length buffer is skipped, leaving any existing file as it was; otherwise
        // File.Create replaces the file in full.
        if (bytes.Length >= 1)
        {
            FileStream fileStream = File.Create(Application.persistentDataPath + "/data.json");
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Flush();
            fileStream.Close();
        }
    }

    
}
