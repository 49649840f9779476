// Stand-in for GameDevWare.Serialization's SerializationContext and SerializationOptions (GameDevWare
// Json + MessagePack Serialization for Unity, not served by any registry): the settings of one
// serialization and the choice of a TypeSerializer for each type. Types with [TypeSerializer] get the
// game's serializer; enums get EnumSerializerFactory's serializer when one is set; everything else is
// handed on to Newtonsoft.Json ([DataContract] types by their [DataMember] names, else public fields and
// settable public properties).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    [Flags]
    public enum SerializationOptions
    {
        None = 0,
        SuppressTypeInformation = 1,
        PreferStringSerialization = 2
    }

    public class SerializationContext
    {
        private readonly Dictionary<Type, TypeSerializer> _serializers = new Dictionary<Type, TypeSerializer>();
        private JsonSerializer _jsonSerializer;

        public SerializationContext()
        {
            Encoding = Json.DefaultEncoding;
        }

        public Encoding Encoding { get; set; }

        // Kept as given; type information is never written by this stand-in.
        public SerializationOptions Options { get; set; }

        public Func<Type, TypeSerializer> EnumSerializerFactory { get; set; }

        public TypeSerializer GetSerializerForType(Type valueType)
        {
            if (valueType == null)
                throw new ArgumentNullException("valueType");

            TypeSerializer serializer;
            if (_serializers.TryGetValue(valueType, out serializer))
                return serializer;

            var attribute = valueType.GetCustomAttribute<TypeSerializerAttribute>(false);
            if (attribute != null)
                serializer = (TypeSerializer)Activator.CreateInstance(attribute.SerializerType, true);
            else if (valueType.IsEnum && EnumSerializerFactory != null)
                serializer = EnumSerializerFactory(valueType);
            else
                serializer = new JsonNetTypeSerializer(valueType);

            _serializers[valueType] = serializer;
            return serializer;
        }

        internal JsonSerializer JsonSerializer
        {
            get
            {
                if (_jsonSerializer == null)
                {
                    _jsonSerializer = new JsonSerializer
                    {
                        ContractResolver = new DataContractResolver(this),
                        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                        ObjectCreationHandling = ObjectCreationHandling.Replace,
                        DateParseHandling = DateParseHandling.None,
                        TypeNameHandling = TypeNameHandling.None,
                        Culture = System.Globalization.CultureInfo.InvariantCulture
                    };
                }
                return _jsonSerializer;
            }
        }
    }
}
