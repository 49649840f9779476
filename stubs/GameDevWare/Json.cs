// Stand-in for GameDevWare.Serialization's Json (GameDevWare Json + MessagePack Serialization for Unity,
// not served by any registry): object <-> JSON text through the context's serializers.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using NJ = Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    /// <summary>
    /// Both methods run on Newtonsoft.Json underneath. Deserialize reads dates as plain strings,
    /// and a null context becomes a new SerializationContext.
    /// </summary>
    public static class Json
    {
        public static readonly Encoding DefaultEncoding = new UTF8Encoding(false, true);

        public static string SerializeToString<T>(T objectToSerialize, SerializationContext context)
        {
            var writer = new JsonStringBuilderWriter(new StringBuilder(), context);
            writer.WriteValue(objectToSerialize, typeof(T));
            writer.Flush();
            return writer.ToString();
        }

        public static T Deserialize<T>(string jsonString, SerializationContext context)
        {
            if (jsonString == null)
                throw new ArgumentNullException("jsonString");
            context = context ?? new SerializationContext();
            using (var textReader = new NJ.JsonTextReader(new StringReader(jsonString)))
            {
                textReader.DateParseHandling = NJ.DateParseHandling.None;
                textReader.Culture = CultureInfo.InvariantCulture;
                var reader = new JsonNetReader(textReader, context);
                if (!reader.NextToken())
                    throw new JsonSerializationException("Unexpected end of JSON text.");
                return (T)context.GetSerializerForType(typeof(T)).Deserialize(reader);
            }
        }
    }
}
