// Part of the GameDevWare.Serialization stand-in (GameDevWare Json + MessagePack Serialization for Unity,
// not served by any registry): how Newtonsoft.Json sees the game's types. [DataContract] types keep
// Newtonsoft's own [DataMember]/[IgnoreDataMember] handling; other types give their public fields and
// settable public properties ([NonSerialized] fields left out). Types with [TypeSerializer] (and enums,
// when the context has an EnumSerializerFactory) are read and written by that TypeSerializer through
// TypeSerializerConverter; other enums are written by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace GameDevWare.Serialization
{
    internal sealed class DataContractResolver : DefaultContractResolver
    {
        private readonly SerializationContext _context;
        private readonly TypeSerializerConverter _typeSerializerConverter;
        private readonly StringEnumConverter _enumByNameConverter = new StringEnumConverter();

        public DataContractResolver(SerializationContext context)
        {
            _context = context;
            _typeSerializerConverter = new TypeSerializerConverter(context);
        }

        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (type.GetCustomAttribute<TypeSerializerAttribute>(false) != null)
                return _typeSerializerConverter;
            if (type.IsEnum)
                return _context.EnumSerializerFactory != null ? (JsonConverter)_typeSerializerConverter : _enumByNameConverter;
            return base.ResolveContractConverter(objectType);
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
            if (type.GetCustomAttribute<DataContractAttribute>(true) != null)
                return properties;
            return properties.Where(p => p.Writable).ToList();
        }
    }

    internal sealed class TypeSerializerConverter : JsonConverter
    {
        private readonly SerializationContext _context;

        public TypeSerializerConverter(SerializationContext context)
        {
            _context = context;
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type underlying = Nullable.GetUnderlyingType(objectType);
            if (underlying != null && reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                return null;
            TypeSerializer typeSerializer = _context.GetSerializerForType(underlying ?? objectType);
            return typeSerializer.Deserialize(new JsonNetReader(reader, _context));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            _context.GetSerializerForType(value.GetType()).Serialize(new JsonNetWriter(writer, _context), value);
        }
    }

    // The serializer of every type that has no TypeSerializer of its own: hands the value on to Newtonsoft.
    internal sealed class JsonNetTypeSerializer : TypeSerializer
    {
        private readonly Type _type;

        public JsonNetTypeSerializer(Type type)
        {
            _type = type;
        }

        public override Type SerializedType
        {
            get { return _type; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            var netReader = reader as JsonNetReader;
            if (netReader == null)
                throw new NotSupportedException("Reader " + reader.GetType() + " is not supported.");
            return reader.Context.JsonSerializer.Deserialize(netReader.Inner, _type);
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            var netWriter = writer as JsonNetWriter;
            var builderWriter = writer as JsonStringBuilderWriter;
            if (builderWriter != null)
                netWriter = builderWriter.Target;
            if (netWriter == null)
                throw new NotSupportedException("Writer " + writer.GetType() + " is not supported.");
            writer.Context.JsonSerializer.Serialize(netWriter.Inner, value, _type);
        }
    }
}
