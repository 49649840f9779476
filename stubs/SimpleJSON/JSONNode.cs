// Stand-in for SimpleJSON's JSONNode (SimpleJSON for Unity, not served by any registry): the base of the
// node tree. Parsing is handed on to Newtonsoft.Json; the tree writes itself back as compact JSON.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            // Assigning by key here, or by index below, throws on a node that holds no members,
            // where SimpleJSON's base node ignores the assignment; reading gives a lazy creator,
            // not SimpleJSON's null, though it still compares equal to null.
            set { throw new InvalidOperationException("This JSON node holds no members."); }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, aIndex); }
            set { throw new InvalidOperationException("This JSON node holds no items."); }
        }

        public virtual string Value
        {
            get { return string.Empty; }
            set { SetLeaf(JSONData.FromString(value)); }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public int AsInt
        {
            get
            {
                string text = Value;
                int result;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    return result;
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return (int)number;
                return 0;
            }
            set { SetLeaf(JSONData.FromNumber(value.ToString(CultureInfo.InvariantCulture))); }
        }

        public float AsFloat
        {
            get
            {
                float result;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        /// <summary>
        /// Text that is neither true/false nor a number gives false here, where SimpleJSON returns
        /// true for any non-empty text.
        /// </summary>
        public bool AsBool
        {
            get
            {
                string text = Value;
                bool result;
                if (bool.TryParse(text, out result))
                    return result;
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return false;
            }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        // A node that stands for "nothing": a blank node, a missing key, or a JSON null.
        internal virtual bool IsNullLike
        {
            get { return true; }
        }

        // Turns this node into (or puts in its place) the given leaf value.
        internal virtual void SetLeaf(JSONData data)
        {
            throw new InvalidOperationException("This JSON node cannot take a value.");
        }

        internal virtual void WriteTo(StringBuilder sb)
        {
            sb.Append("null");
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            var bNode = b as JSONNode;
            bool bNull = b == null || (!ReferenceEquals(bNode, null) && bNode.IsNullLike);
            if (aNull || bNull)
                return aNull && bNull;
            // A leaf equals a string with the same text here, so node == "x" can be true;
            // SimpleJSON compares a node and a string by reference, which gives false.
            var text = b as string;
            return text != null && a is JSONData && a.Value == text;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? JSONData.Null() : JSONData.FromString(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            using (var reader = new JsonTextReader(new StringReader(aJSON)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                return FromToken(token);
            }
        }

        // Escapes a text for use inside a JSON string literal (without the quotes).
        public static string Escape(string aText)
        {
            string quoted = JsonConvert.ToString(aText);
            return quoted.Substring(1, quoted.Length - 2);
        }

        private static JSONNode FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var cls = new JSONClass();
                    foreach (JProperty property in ((JObject)token).Properties())
                        cls[property.Name] = FromToken(property.Value);
                    return cls;
                case JTokenType.Array:
                    var array = new JSONArray();
                    foreach (JToken item in (JArray)token)
                        array.Add(FromToken(item));
                    return array;
                case JTokenType.Integer:
                    return JSONData.FromNumber(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
                case JTokenType.Float:
                    return JSONData.FromNumber(((double)token).ToString("R", CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return JSONData.FromBool((bool)token);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return JSONData.Null();
                default:
                    return JSONData.FromString(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
        }
    }
}
