// Stand-in for MiniJSON's Json (MiniJSON as shipped in the Facebook SDK for Unity as Facebook.MiniJSON,
// and on its own as MiniJSON; not served by any registry): JSON text <-> Dictionary<string, object>,
// List<object>, string, long, double, bool and null. Parsing is handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Returns null when the text is not valid JSON, as MiniJSON does.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    return ToPlain(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            return ToToken(obj).ToString(Formatting.None);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                        dict[property.Name] = ToPlain(property.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    object raw = ((JValue)token).Value;
                    return raw is long ? raw : (object)Convert.ToDouble(raw, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).ToString(CultureInfo.InvariantCulture);
            }
        }

        private static JToken ToToken(object value)
        {
            if (value == null)
                return JValue.CreateNull();
            if (value is string || value is bool)
                return new JValue(value);
            if (value is char)
                return new JValue(value.ToString());
            var dict = value as IDictionary;
            if (dict != null)
            {
                var obj = new JObject();
                foreach (DictionaryEntry entry in dict)
                    obj[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToToken(entry.Value);
                return obj;
            }
            var items = value as IEnumerable;
            if (items != null)
            {
                var array = new JArray();
                foreach (object item in items)
                    array.Add(ToToken(item));
                return array;
            }
            // A float is widened to double before Newtonsoft writes it, so 0.1f comes out as
            // 0.10000000149011612 and a whole 2.0 as 2.0; MiniJSON writes floats and doubles with
            // the "R" format, which gives 0.1 and 2.
            if (value is float || value is double || value is decimal)
                return new JValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long || value is ulong)
                return new JValue(value);
            return new JValue(value.ToString());
        }
    }
}

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return Facebook.MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return Facebook.MiniJSON.Json.Serialize(obj);
        }
    }
}
