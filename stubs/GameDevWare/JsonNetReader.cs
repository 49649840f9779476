// Part of the GameDevWare.Serialization stand-in (GameDevWare Json + MessagePack Serialization for Unity,
// not served by any registry): IJsonReader over a Newtonsoft.Json JsonReader (text or token tree). The
// current token is read live from the inner reader, so Newtonsoft may read values in between.
using System;
using System.Collections.Generic;
using System.Globalization;
using NJ = Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    /// <summary>
    /// Token maps Newtonsoft's current token onto GameDevWare's JsonToken each time it is read.
    /// NextToken skips comments; once the inner reader runs out, Token reports EndOfStream instead
    /// of None. Dates and byte arrays come through as string literals, and AsString gives the bytes
    /// as Base64.
    /// </summary>
    internal sealed class JsonNetReader : IJsonReader, IValueInfo
    {
        private bool _ended;

        public JsonNetReader(NJ.JsonReader inner, SerializationContext context)
        {
            Inner = inner;
            Context = context;
        }

        public NJ.JsonReader Inner { get; private set; }

        public SerializationContext Context { get; private set; }

        public IValueInfo Value
        {
            get { return this; }
        }

        public JsonToken Token
        {
            get
            {
                switch (Inner.TokenType)
                {
                    case NJ.JsonToken.StartObject: return JsonToken.BeginObject;
                    case NJ.JsonToken.EndObject: return JsonToken.EndOfObject;
                    case NJ.JsonToken.StartArray: return JsonToken.BeginArray;
                    case NJ.JsonToken.EndArray: return JsonToken.EndOfArray;
                    case NJ.JsonToken.PropertyName: return JsonToken.Member;
                    case NJ.JsonToken.Integer:
                    case NJ.JsonToken.Float: return JsonToken.Number;
                    case NJ.JsonToken.String:
                    case NJ.JsonToken.Date:
                    case NJ.JsonToken.Bytes: return JsonToken.StringLiteral;
                    case NJ.JsonToken.Boolean: return JsonToken.Boolean;
                    case NJ.JsonToken.Null:
                    case NJ.JsonToken.Undefined: return JsonToken.Null;
                    default: return _ended ? JsonToken.EndOfStream : JsonToken.None;
                }
            }
        }

        public bool NextToken()
        {
            do
            {
                if (!Inner.Read())
                {
                    _ended = true;
                    return false;
                }
            } while (Inner.TokenType == NJ.JsonToken.Comment);
            return true;
        }

        Type IValueInfo.Type
        {
            get
            {
                switch (Token)
                {
                    case JsonToken.BeginObject: return typeof(Dictionary<string, object>);
                    case JsonToken.BeginArray: return typeof(List<object>);
                    case JsonToken.Number:
                    case JsonToken.Boolean: return Inner.Value.GetType();
                    case JsonToken.StringLiteral:
                    case JsonToken.Member: return Inner.TokenType == NJ.JsonToken.Bytes ? typeof(byte[]) : typeof(string);
                    default: return typeof(object);
                }
            }
        }

        object IValueInfo.Raw
        {
            get { return Inner.Value; }
        }

        string IValueInfo.AsString
        {
            get
            {
                object raw = Inner.Value;
                var bytes = raw as byte[];
                if (bytes != null)
                    return Convert.ToBase64String(bytes);
                return raw == null ? null : Convert.ToString(raw, CultureInfo.InvariantCulture);
            }
        }
    }
}
