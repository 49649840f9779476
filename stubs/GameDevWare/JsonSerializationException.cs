// Stand-in for GameDevWare.Serialization's JsonSerializationException (GameDevWare Json + MessagePack
// Serialization for Unity, not served by any registry).
using System.Runtime.Serialization;

namespace GameDevWare.Serialization
{
    public class JsonSerializationException : SerializationException
    {
        public JsonSerializationException(string message)
            : base(message)
        {
        }

        public static JsonSerializationException UnexpectedToken(IJsonReader reader, params JsonToken[] expectedTokens)
        {
            return new JsonSerializationException(string.Format("Unexpected token '{0}', expected '{1}'.",
                reader.Token, string.Join("', '", expectedTokens)));
        }
    }
}
