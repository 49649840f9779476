// Part of the GameDevWare.Serialization stand-in (GameDevWare Json + MessagePack Serialization for Unity,
// not served by any registry): IJsonWriter over a Newtonsoft.Json JsonWriter (text or token tree).
using NJ = Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    internal sealed class JsonNetWriter : IJsonWriter
    {
        public JsonNetWriter(NJ.JsonWriter inner, SerializationContext context)
        {
            Inner = inner;
            Context = context;
        }

        public NJ.JsonWriter Inner { get; private set; }

        public SerializationContext Context { get; private set; }

        public void Flush() { Inner.Flush(); }

        public void WriteMember(string memberName) { Inner.WritePropertyName(memberName); }

        public void WriteObjectBegin(int numberOfMembers) { Inner.WriteStartObject(); }

        public void WriteObjectEnd() { Inner.WriteEndObject(); }

        public void WriteString(string value) { Inner.WriteValue(value); }

        public void WriteBoolean(bool value) { Inner.WriteValue(value); }

        public void WriteNumber(int value) { Inner.WriteValue(value); }

        public void WriteNumber(long value) { Inner.WriteValue(value); }

        public void WriteNumber(float value) { Inner.WriteValue(value); }

        public void WriteNull() { Inner.WriteNull(); }
    }
}
