// Stand-in for GameDevWare.Serialization.Serializers' EnumNumberSerializer (GameDevWare Json + MessagePack
// Serialization for Unity, not served by any registry): writes an enum as its number; reads a number or
// a member name.
using System;
using System.Globalization;

namespace GameDevWare.Serialization.Serializers
{
    /// <summary>
    /// Writes an enum as its Int64 value and reads it back either from a number, with floating
    /// values converted to Int64 first, or from a member name matched ignoring case.
    /// </summary>
    public sealed class EnumNumberSerializer : TypeSerializer
    {
        private readonly Type _enumType;

        public EnumNumberSerializer(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");
            if (!enumType.IsEnum)
                throw new ArgumentException("Type " + enumType + " is not an enum.", "enumType");
            _enumType = enumType;
        }

        public override Type SerializedType
        {
            get { return _enumType; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (reader.Token == JsonToken.StringLiteral)
                return Enum.Parse(_enumType, reader.Value.AsString, true);
            if (reader.Token == JsonToken.Number)
            {
                object raw = reader.Value.Raw;
                if (raw is double || raw is float || raw is decimal)
                    raw = Convert.ToInt64(raw, CultureInfo.InvariantCulture);
                return Enum.ToObject(_enumType, raw);
            }
            throw JsonSerializationException.UnexpectedToken(reader, JsonToken.Number, JsonToken.StringLiteral);
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            writer.WriteNumber(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
    }
}
