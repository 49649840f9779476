// Stand-in for GameDevWare.Serialization's IJsonWriter and the WriteValue helper (GameDevWare Json +
// MessagePack Serialization for Unity, not served by any registry): a token-by-token writer.
using System;

namespace GameDevWare.Serialization
{
    public interface IJsonWriter
    {
        SerializationContext Context { get; }

        void Flush();

        void WriteMember(string memberName);

        // numberOfMembers is the count that follows (MessagePack map headers need it).
        void WriteObjectBegin(int numberOfMembers);

        void WriteObjectEnd();

        void WriteString(string value);

        void WriteBoolean(bool value);

        void WriteNumber(int value);

        void WriteNumber(long value);

        void WriteNumber(float value);

        void WriteNull();
    }

    public static class JsonWriterExtensions
    {
        // Writes any value through the serializer the context chooses for its type.
        public static void WriteValue(this IJsonWriter writer, object value, Type valueType)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (valueType == null || valueType == typeof(object) || !valueType.IsInstanceOfType(value))
                valueType = value.GetType();
            writer.Context.GetSerializerForType(valueType).Serialize(writer, value);
        }
    }
}
