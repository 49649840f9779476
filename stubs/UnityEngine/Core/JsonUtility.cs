// Stand-in for UnityEngine.JsonUtility (Unity engine, not served by any registry): JSON with Unity's rules
// (public and [SerializeField] fields, [Serializable] nested types, no properties, no dictionaries), done with
// Newtonsoft.Json and a contract resolver that applies those rules. A field that references an engine object
// is written as {"instanceID": n}; on reading, it may also be given as a Resources path string (or, while an asset
// file is read, the name of an object or asset that its owner finds).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            MaxDepth = 64
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return string.Empty;
            // Any object is written here, while Unity's ToJson throws ArgumentException for engine
            // objects other than MonoBehaviour and ScriptableObject.
            JsonSerializer serializer = JsonSerializer.Create(s_Settings);
            StringWriter text = new StringWriter();
            using (JsonTextWriter writer = new JsonTextWriter(text))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                serializer.Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            // This stub refuses only Component types. Unity's FromJson refuses every abstract type
            // and every type derived from UnityEngine.Object, including ScriptableObject and
            // GameObject. Unity also throws ArgumentNullException when the type is null.
            if (typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    ScriptableObject so = ScriptableObject.CreateUninitialized(type);
                    JsonConvert.PopulateObject(json, so, s_Settings);
                    ScriptableObject.Initialize(so);
                    return so;
                }
                return JsonConvert.DeserializeObject(json, type, s_Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // This stub quietly ignores a null target, where Unity throws ArgumentNullException.
            // Outside the Editor, Unity also refuses engine objects other than MonoBehaviour and
            // ScriptableObject, which this stub fills like any other object.
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
                return;
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        private static readonly ObjectReferenceConverter s_ObjectConverter = new ObjectReferenceConverter();

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            List<JsonProperty> properties = new List<JsonProperty>();
            HashSet<string> names = new HashSet<string>();
            foreach (FieldInfo field in SerializedFields.Get(type))
            {
                JsonProperty property = MakeProperty(field, field.Name, memberSerialization);
                properties.Add(property);
                names.Add(field.Name);
            }
            foreach (FieldInfo field in SerializedFields.Get(type))
                foreach (FormerlySerializedAsAttribute old in field.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                    if (names.Add(old.oldName))
                    {
                        JsonProperty alias = MakeProperty(field, old.oldName, memberSerialization);
                        alias.Readable = false;
                        properties.Add(alias);
                    }
            return properties;
        }

        private JsonProperty MakeProperty(FieldInfo field, string name, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(field, memberSerialization);
            property.PropertyName = name;
            property.Readable = true;
            property.Writable = true;
            property.Ignored = false;
            Type type = field.FieldType;
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (typeof(Object).IsAssignableFrom(type))
                property.Converter = s_ObjectConverter;
            else if (element != null && typeof(Object).IsAssignableFrom(element))
                property.ItemConverter = s_ObjectConverter;
            return property;
        }

        // An engine object is filled field by field, even one that is a collection too (Animation, Transform).
        protected override JsonContract CreateContract(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                contract.DefaultCreator = () => Cloner.CreateInstance(objectType);
            return contract;
        }
    }

    // An engine object inside JSON: {"instanceID": n} when written; a Resources path or null when read.
    internal sealed class ObjectReferenceConverter : JsonConverter
    {
        // Set while an asset file is read: finds what a name in it stands for.
        [ThreadStatic] internal static Func<string, Type, Object> s_Resolve;

        public override bool CanConvert(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Object obj = value as Object;
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(obj != null ? obj.GetInstanceID() : 0);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                string path = (string)reader.Value;
                if (string.IsNullOrEmpty(path))
                    return null;
                return s_Resolve != null ? s_Resolve(path, objectType) : Resources.Load(path, objectType);
            }
            if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                reader.Skip();
            return null;
        }
    }
}
