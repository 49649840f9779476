/*
 * Wraps the GameDevWare Json serializer with one shared, lazily created context that suppresses
 * type information. Each public method builds the context on first use, so no setup call is
 * needed.
 */
using GameDevWare.Serialization;
using System.Text;

public static class SerializationUtils
{
    private static SerializationContext _serializationContext;

    public static string SerializeIfNotString<T>(T value)
    {
        // Strings are returned as-is instead of JSON-quoted; for example, abc stays abc rather
        // than becoming "abc". A null value is not a string and goes to Serialize.
        if (value is string)
        {
            return value.ToString();
        }
        
        return Serialize(value);
    }
    
    public static string Serialize<T>(T value)
    {
        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }
        return Json.SerializeToString(value, _serializationContext);
    }

    public static string Serialize<T>(T value, StringBuilder sb)
    {
        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }
        // Clears the caller's builder so it can be reused, which drops any text it held before.
        sb.Length = 0;
        var stringBuilderWriter = new JsonStringBuilderWriter(sb, _serializationContext);
        stringBuilderWriter.WriteValue(value, typeof(T));
        stringBuilderWriter.Flush();
        return stringBuilderWriter.ToString();
    }

    public static T Deserialize<T>(string value)
    {
        if (_serializationContext == null)
        {
            CreateSerializationContext();
        }
        return Json.Deserialize<T>(value, _serializationContext);
    }

    private static void CreateSerializationContext()
    {
        _serializationContext = new SerializationContext
        {
            Encoding = Json.DefaultEncoding,
            Options = SerializationOptions.SuppressTypeInformation
        };
    }
}
