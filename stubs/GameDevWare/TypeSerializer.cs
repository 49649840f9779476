// Stand-in for GameDevWare.Serialization's TypeSerializer and TypeSerializerAttribute (GameDevWare
// Json + MessagePack Serialization for Unity, not served by any registry): a class-specific serializer
// that reads and writes one value through IJsonReader/IJsonWriter, and the attribute that names it.
using System;

namespace GameDevWare.Serialization
{
    public abstract class TypeSerializer
    {
        public abstract Type SerializedType { get; }

        // Called with the reader on the value's first token; leaves it on the value's last token.
        public abstract object Deserialize(IJsonReader reader);

        public abstract void Serialize(IJsonWriter writer, object value);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class TypeSerializerAttribute : Attribute
    {
        public TypeSerializerAttribute(Type serializerType)
        {
            if (serializerType == null)
                throw new ArgumentNullException("serializerType");
            SerializerType = serializerType;
        }

        public Type SerializerType { get; private set; }
    }
}
