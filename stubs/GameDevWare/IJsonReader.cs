// Stand-in for GameDevWare.Serialization's IJsonReader, JsonToken and the reader helpers (GameDevWare
// Json + MessagePack Serialization for Unity, not served by any registry): a token-by-token reader.
// Token is the current token; NextToken() moves on. ReadObjectBegin/ReadObjectEnd only check the
// current token, so a value's reader ends on the value's last token.
using System;

namespace GameDevWare.Serialization
{
    public enum JsonToken
    {
        None,
        BeginArray,
        EndOfArray,
        BeginObject,
        EndOfObject,
        Member,
        Number,
        StringLiteral,
        Boolean,
        Null,
        EndOfStream
    }

    public interface IValueInfo
    {
        // The value's natural type: string, long/double, bool, Dictionary<string, object> for an object,
        // List<object> for an array.
        Type Type { get; }

        object Raw { get; }

        string AsString { get; }
    }

    public interface IJsonReader
    {
        SerializationContext Context { get; }

        JsonToken Token { get; }

        IValueInfo Value { get; }

        bool NextToken();
    }

    public static class JsonReaderExtensions
    {
        public static void ReadObjectBegin(this IJsonReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (reader.Token != JsonToken.BeginObject)
                throw JsonSerializationException.UnexpectedToken(reader, JsonToken.BeginObject);
        }

        public static void ReadObjectEnd(this IJsonReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (reader.Token != JsonToken.EndOfObject)
                throw JsonSerializationException.UnexpectedToken(reader, JsonToken.EndOfObject);
        }
    }
}
