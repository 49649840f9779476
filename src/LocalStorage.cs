/*
 * Loads and saves the player's SavesData on disk and keeps a few id and token values in
 * PlayerPrefs. The first GetLocalSaves reads the encrypted MessagePack file datamp.json, falling
 * back to the encrypted JSON file data.json, and later calls return the cached object.
 * SaveUserProgress updates versions, replaces the cache and writes datamp.json unless Disable was
 * called. IsOldSaveEnabled returns false, so the unencrypted JSON branches are never taken.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using EncryptStringSample;
using GameDevWare.Serialization;
using GameDevWare.Serialization.MsgPack;
using GameDevWare.Serialization.Serializers;

public class LocalStorage
{
    /// <summary>
    /// Reused buffer handed to SerializationUtils.Serialize on the JSON write path.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

	public LocalStorage()
	{
		
	}

    /// <summary>
    /// Set by Disable and never cleared here; once true, SaveUserProgress writes nothing and leaves
    /// the cache as it was.
    /// </summary>
    private bool _disabled;

    /// <summary>
    /// Built on the first MessagePack read or write by CreateSerializationContext, then reused.
    /// </summary>
    private SerializationContext _serializationContext;
	/// <summary>
	/// Shared across writes; WriteLocalSavesMsgPack truncates it first so bytes from a longer
	/// earlier save are not carried over.
	/// </summary>
	private MemoryStream _cachedMemoryStream = new MemoryStream();


    public bool DontEncryptLocalSaves
    {
        get
        {
            return ResourceManager.GetGeneralSettings().dontEncryptLocalSaves;
        }
    }

    /// <summary>
    /// Stays null if no file could be read, so the next GetLocalSaves tries the disk again.
    /// </summary>
    private SavesData CachedSavesData { get; set; }

    public SavesData GetLocalSaves()
    {
        if (CachedSavesData == null)
        {
            // With IsOldSaveEnabled returning false, the MessagePack file is read first and
            // data.json only when that yields null.
            if (IsOldSaveEnabled())
                CachedSavesData = ReadLocalSaves();
            else
                CachedSavesData = ReadLocalSavesMsgPack() ?? ReadLocalSaves();
        }

        return CachedSavesData;
	}

    public void SaveUserProgress(SavesData savesData)
    {
        if(_disabled)
        {
            return;
        }

        savesData.UpdateVersions();
        // The caller's object becomes the cache, so later changes to it appear in GetLocalSaves
        // without a new read.
        CachedSavesData = savesData;

        if (IsOldSaveEnabled())
        {
            string str = SerializationUtils.Serialize(savesData, _sb);
            WriteLocalSaves(str);
        }
        else
            WriteLocalSavesMsgPack(savesData);
    }

    public void Disable()
    {
        _disabled = true;
    }

    public void ClearKeyChain()
    {
        PlayerPrefs.DeleteKey(Constants.GetKeyGameToken());
        PlayerPrefs.DeleteKey(Constants.GetKeyGameId());
    }

    public string GetGameToken()
    {
        string tok = null;
        // Passing null as the default makes this and the other id getters return null when the key
        // was never stored.
        tok = PlayerPrefs.GetString(Constants.GetKeyGameToken(), null);
        return tok;
    }

    public void SaveGameToken(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameToken(), token);
    }

    public string GetGameId()
    {
        string tok = null;
        tok = PlayerPrefs.GetString(Constants.GetKeyGameId(), null);
        return tok;
    }

    public void SaveGameId(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameId(), token);
    }

    public string GetFakeDeviceId()
    {
        string tok = null;
        tok = PlayerPrefs.GetString(Constants.GetKeyGameFakeDeviceId(), null);
        return tok;
    }

    public void SaveFakeDeviceId(string fakeDeviceId)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameFakeDeviceId(), fakeDeviceId);
    }

    public long GetLastSaveDate()
    {
        // A missing key gives an empty string, which fails to parse, so -1 means no date is
        // stored.
        string time = PlayerPrefs.GetString("last_save_date");
        long output;
        if (!Int64.TryParse(time, out output))
            return -1;
        return output;
    }

    public void SetLastSaveDate(long value)
    {
        PlayerPrefs.SetString("last_save_date", value.ToString());
    }

    private SavesData ReadLocalSaves()
	{
        SavesData data = null;
        if (File.Exists(Application.persistentDataPath + "/data.json"))
        {
            string fileString = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(Application.persistentDataPath + "/data.json"));
            if (IsOldSaveEnabled())
            {
                try
                {
                    data = SerializationUtils.Deserialize<SavesData>(fileString);
                }
                catch (Exception e1)
                {
                    UnityEngine.Debug.LogErrorFormat("Cant parse json! {0} {1}", e1.Message, e1.StackTrace);
                }
                if (data != null)
                    return data;
            }            

            try
            {
                // Any failure in decrypting or parsing is logged and leaves data null.
                fileString = EncryptStringSample.StringCipher.Decrypt(fileString, "JSON_SAVE_KEY_PLACEHOLDER");
                data = SerializationUtils.Deserialize<SavesData>(fileString);
            }
            catch (Exception e1)
            {
                UnityEngine.Debug.LogErrorFormat("Cant parse json! {0} {1}", e1.Message, e1.StackTrace);
            }
        }        

        // LastSaveDate is taken from PlayerPrefs after parsing; ReadLocalSavesMsgPack does not set
        // it.
        if (data != null)
            data.LastSaveDate = GetLastSaveDate();
        return data;
	}

    private void WriteLocalSaves(string data)
    {
        if (IsOldSaveEnabled())
        {
            WriteLocalSaves(System.Text.Encoding.UTF8.GetBytes(data));
            return;
        }        

        // The encrypted text is what gets written, as UTF-8 bytes.
        data = EncryptStringSample.StringCipher.Encrypt(data, "JSON_SAVE_KEY_PLACEHOLDER");

        WriteLocalSaves(System.Text.Encoding.UTF8.GetBytes(data));
    }

    private void WriteLocalSaves(byte[] bytes)
    {
        // An empty payload returns without touching the existing file.
        if (bytes.Length < 1)
            return;

        if (string.IsNullOrEmpty(Application.persistentDataPath))
            Debug.LogError("APP PERS DATAPATH IS NULL OR EMPTY");

        try
        {
            // File.Create overwrites any earlier file, so every save is a full rewrite.
            using (FileStream file = File.Create(Application.persistentDataPath + "/data.json"))
            {
                file.Write(bytes, 0, bytes.Length);
                file.Flush();
                file.Close();
            }
        }
        catch (IOException ex)
        {
            // An IOException opens the OpenPopupInsufficientMemory popup with a callback that does
            // nothing; the message is logged only in debug mode.
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupInsufficientMemory(x => { return; });

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log(ex.Message);
        }
    }

    private SavesData ReadLocalSavesMsgPack()
	{
        SavesData data = null;
        if (File.Exists(Application.persistentDataPath + "/datamp.json"))
        {
            byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/datamp.json");
            try
            {
                if (_serializationContext == null)
                {
                    CreateSerializationContext();
                }
                int realLength;
                // Decrypt reports the payload length in realLength, and the stream is limited to
                // that many bytes of the returned buffer.
                fileData = EncryptStringSample.StringCipher.Decrypt(fileData, "MSGPACK_SAVE_KEY_PLACEHOLDER", out realLength);
                MemoryStream stream = new MemoryStream(fileData, 0, realLength);
                
                data = MsgPack.Deserialize<SavesData>(stream, _serializationContext);
            }
            catch (Exception e1)
            {
                UnityEngine.Debug.LogErrorFormat("Cant parse json! {0} {1}", e1.Message, e1.StackTrace);
            }
        }        

        return data;
	}

    private void WriteLocalSavesMsgPack(SavesData sd)
    {
        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }

		_cachedMemoryStream.SetLength(0);

        MsgPack.Serialize(sd, _cachedMemoryStream, _serializationContext);
		
        // ToArray copies only the written length, not the stream's spare capacity.
        var bytes = _cachedMemoryStream.ToArray();
		
        bytes = EncryptStringSample.StringCipher.Encrypt(bytes, "MSGPACK_SAVE_KEY_PLACEHOLDER");

        try
        {
            using (FileStream file = File.Create(Application.persistentDataPath + "/datamp.json"))
            {
                file.Write(bytes, 0, bytes.Length);
                file.Flush();
                file.Close();
            }
        }
        catch (IOException ex)
        {
            // Same popup and logging on IOException as the JSON writer.
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupInsufficientMemory(x => { return; });

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log(ex.Message);
        }
    }

    private void CreateSerializationContext()
    {
		var context = new SerializationContext();
		// Type information is left out and enums are written as numbers, so changing an enum
		// member's numeric value changes how existing saves read back.
		context.Options = SerializationOptions.SuppressTypeInformation;
		context.EnumSerializerFactory = (enumType) =>
		{
			return new EnumNumberSerializer(enumType);
		};     
		_serializationContext = context;
	}

    private bool IsOldSaveEnabled()
    {
        return false;
    }
}
