// Stand-in for GameDevWare.Serialization's JsonStringBuilderWriter (GameDevWare Json + MessagePack
// Serialization for Unity, not served by any registry): writes compact JSON text into a StringBuilder.
using System.Globalization;
using System.IO;
using System.Text;
using NJ = Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    /// <summary>
    /// Every call goes to a JsonNetWriter over a Newtonsoft JsonTextWriter, which writes
    /// unindented, invariant-culture text into the given builder. A null context becomes a new one.
    /// </summary>
    public sealed class JsonStringBuilderWriter : IJsonWriter
    {
        private readonly StringBuilder _builder;
        private readonly JsonNetWriter _writer;

        public JsonStringBuilderWriter(StringBuilder stringBuilder, SerializationContext context)
        {
            _builder = stringBuilder;
            var textWriter = new NJ.JsonTextWriter(new StringWriter(stringBuilder, CultureInfo.InvariantCulture))
            {
                Formatting = NJ.Formatting.None,
                Culture = CultureInfo.InvariantCulture
            };
            _writer = new JsonNetWriter(textWriter, context ?? new SerializationContext());
        }

        internal JsonNetWriter Target
        {
            get { return _writer; }
        }

        public SerializationContext Context
        {
            get { return _writer.Context; }
        }

        public void Flush() { _writer.Flush(); }

        public void WriteMember(string memberName) { _writer.WriteMember(memberName); }

        public void WriteObjectBegin(int numberOfMembers) { _writer.WriteObjectBegin(numberOfMembers); }

        public void WriteObjectEnd() { _writer.WriteObjectEnd(); }

        public void WriteString(string value) { _writer.WriteString(value); }

        public void WriteBoolean(bool value) { _writer.WriteBoolean(value); }

        public void WriteNumber(int value) { _writer.WriteNumber(value); }

        public void WriteNumber(long value) { _writer.WriteNumber(value); }

        public void WriteNumber(float value) { _writer.WriteNumber(value); }

        public void WriteNull() { _writer.WriteNull(); }

        public override string ToString()
        {
            return _builder.ToString();
        }
    }
}
