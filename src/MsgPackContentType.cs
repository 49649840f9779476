/*
 * Encodes request bodies and decodes responses with MessagePack, using one serialization context
 * per instance that is built lazily by whichever of GetBytes or GetResponse runs first. Strings
 * are preferred in serialization and enums are written as numbers. In debug mode both directions
 * log their raw bytes as Base64, and the stream factories are virtual so a subclass can change how
 * streams are supplied.
 */
using System;
using System.IO;
using GameDevWare.Serialization;
using GameDevWare.Serialization.MsgPack;
using GameDevWare.Serialization.Serializers;
using UnityEngine;

public class MsgPackContentType : IGameServerContentType
{
    private SerializationContext _serializationContext;

    public string GetContentTypeHeader()
    {
        return "application/msgpack";
    }

    public byte[] GetBytes<T>(T postData)
    {
        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }

        var memoryStream = GetMemoryStream();
        MsgPack.Serialize(postData, memoryStream, _serializationContext);
        // ToArray copies the written bytes out, so the returned array stays valid even if the
        // stream is reused later.
        var bytes = memoryStream.ToArray();

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("REQUEST BASE64 = " + Convert.ToBase64String(bytes));
        }

        return bytes;
    }

    public string GetResponseString(WWW www)
    {
        // The body is binary, so a fixed marker is returned in place of decoded text.
        return "BINARY";
    }

    public T GetResponse<T>(WWW www)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("RESPONSE BASE64 = " + Convert.ToBase64String(www.bytes));
        }

        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }

        var memoryStream = GetMemoryStream(www.bytes);
        return MsgPack.Deserialize<T>(memoryStream, _serializationContext);
    }

    private void CreateSerializationContext()
    {
        _serializationContext = new SerializationContext
        {
            Options = SerializationOptions.PreferStringSerialization,
            EnumSerializerFactory = enumType => new EnumNumberSerializer(enumType)
        };
    }

    protected virtual MemoryStream GetMemoryStream()
    {
        return new MemoryStream();
    }

    protected virtual MemoryStream GetMemoryStream(byte[] bytes)
    {
        return new MemoryStream(bytes);
    }
}
