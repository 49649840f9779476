/*
 * Developer component that logs how save data serializes, both as text and as MessagePack. Keys K,
 * L, J and H run Test1 to Test4. These take the local saves and pass one of four things to
 * TestSerialization: the whole save, a save holding only the location block, the first quest pack,
 * or the first quest of that pack. TestSerialization logs the text form, then the MessagePack byte
 * count and Base64. It reuses one StringBuilder, one memory stream and one lazily built
 * serialization context across calls.
 */
using System;
using System.IO;
using System.Text;
using GameDevWare.Serialization;
using GameDevWare.Serialization.MessagePack;
using GameDevWare.Serialization.Serializers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestSave : MonoBehaviour
{
    private SerializationContext _serializationContext;
    private MemoryStream _cachedMemoryStream = new MemoryStream();
    private StringBuilder _sb = new StringBuilder();

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
            Test1();

        if (Input.GetKeyDown(KeyCode.L))
            Test2();

        if (Input.GetKeyDown(KeyCode.J))
            Test3();

        if (Input.GetKeyDown(KeyCode.H))
            Test4();
    }

    public void Test1()
    {
        SavesData saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
        TestSerialization(saves);
    }

    public void Test2()
    {
        SavesData saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();

        SavesData savesData = new SavesData();
        // Only the location block is copied, so the logged size reflects that block alone, to set
        // beside the full save from Test1.
        savesData.LocationBlock = saves.LocationBlock;

        TestSerialization(savesData);
    }

    public void Test3()
    {
        SavesData saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();

        // Indexes the first quest pack, so it assumes the saves hold at least one.
        QuestPackSaveItem questPackSaveItem = saves.QuestsBlock[0];
        TestSerialization(questPackSaveItem);
    }

    public void Test4()
    {
        SavesData saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();

        QuestSaveItem questSaveItem = saves.QuestsBlock[0].Quests[0];
        questSaveItem.EndTime = 1;
        questSaveItem.DurationTotal = 2;

        TestSerialization(questSaveItem);
    }

    public void TestSerialization<T>(T data)
    {
        string text = SerializationUtils.Serialize(data, _sb);
        Debug.Log(text);

        if (_serializationContext == null)
            CreateSerializationContext();

        // Truncating the reused stream drops the bytes from the previous call, so ToArray holds
        // only this item's encoding.
        _cachedMemoryStream.SetLength(0);
        MsgPack.Serialize(data, _cachedMemoryStream, _serializationContext);

        byte[] bytes = _cachedMemoryStream.ToArray();
        Debug.Log(bytes.Length + " " + System.Convert.ToBase64String(bytes));
    }

    private void CreateSerializationContext()
    {
        // Type names are left out of the output and enums are written as numbers, which keeps the
        // MessagePack bytes compact.
        _serializationContext = new SerializationContext()
        {
            Options = SerializationOptions.SuppressTypeInformation,
            EnumSerializerFactory = enumType => new EnumNumberSerializer(enumType),
        };
    }
}
