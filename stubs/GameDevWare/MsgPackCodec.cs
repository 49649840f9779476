// Part of the GameDevWare.Serialization stand-in (GameDevWare Json + MessagePack Serialization for Unity,
// not served by any registry): a small MessagePack encoder/decoder for a Newtonsoft token tree (maps,
// arrays, strings, integers, floats, booleans, nil, bin). Dates, Guids and the like are written as strings.
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameDevWare.Serialization
{
    /// <summary>
    /// Write walks a token tree depth first and picks the smallest MessagePack form for each length
    /// and integer. Read rebuilds a tree from one value: every integer comes back as long, or as
    /// ulong only above long.MaxValue, and every float comes back as double. Decimals and
    /// BigIntegers are written as strings. Extension types and any code not listed throw
    /// NotSupportedException.
    /// </summary>
    internal static class MsgPackCodec
    {
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false, true);

        public static void Write(JToken token, Stream output)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = (JObject)token;
                    WriteHeader(output, obj.Count, 0x80, 16, 0xde, 0xdf);
                    foreach (JProperty property in obj.Properties())
                    {
                        WriteString(output, property.Name);
                        Write(property.Value, output);
                    }
                    break;
                case JTokenType.Array:
                    var array = (JArray)token;
                    WriteHeader(output, array.Count, 0x90, 16, 0xdc, 0xdd);
                    foreach (JToken item in array)
                        Write(item, output);
                    break;
                case JTokenType.Integer:
                    object raw = ((JValue)token).Value;
                    // A ulong above long.MaxValue is sent to the unsigned writer, because
                    // Convert.ToInt64 would throw OverflowException on it.
                    if (raw is ulong && (ulong)raw > long.MaxValue)
                        WriteUInt64(output, (ulong)raw);
                    else if (raw is BigInteger)
                        WriteString(output, ((BigInteger)raw).ToString(CultureInfo.InvariantCulture));
                    else
                        WriteInteger(output, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
                    break;
                case JTokenType.Float:
                    object number = ((JValue)token).Value;
                    if (number is float)
                    {
                        var bytes = new byte[5];
                        bytes[0] = 0xca;
                        BinaryPrimitives.WriteSingleBigEndian(bytes.AsSpan(1), (float)number);
                        output.Write(bytes, 0, bytes.Length);
                    }
                    else if (number is decimal)
                    {
                        WriteString(output, ((decimal)number).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        var bytes = new byte[9];
                        bytes[0] = 0xcb;
                        BinaryPrimitives.WriteDoubleBigEndian(bytes.AsSpan(1), Convert.ToDouble(number, CultureInfo.InvariantCulture));
                        output.Write(bytes, 0, bytes.Length);
                    }
                    break;
                case JTokenType.Boolean:
                    output.WriteByte((bool)token ? (byte)0xc3 : (byte)0xc2);
                    break;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    output.WriteByte(0xc0);
                    break;
                case JTokenType.Bytes:
                    var data = (byte[])((JValue)token).Value;
                    WriteHeader(output, data.Length, -1, 0, 0xc5, 0xc6, 0xc4);
                    output.Write(data, 0, data.Length);
                    break;
                case JTokenType.Date:
                    object date = ((JValue)token).Value;
                    WriteString(output, date is DateTimeOffset
                        ? ((DateTimeOffset)date).ToString("o", CultureInfo.InvariantCulture)
                        : ((DateTime)date).ToString("o", CultureInfo.InvariantCulture));
                    break;
                case JTokenType.String:
                case JTokenType.Guid:
                case JTokenType.Uri:
                case JTokenType.TimeSpan:
                    WriteString(output, ((JValue)token).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new NotSupportedException("Cannot write a " + token.Type + " token as MessagePack.");
            }
        }

        public static JToken Read(Stream input)
        {
            int b = input.ReadByte();
            if (b < 0)
                throw new EndOfStreamException("Unexpected end of MessagePack data.");
            if (b <= 0x7f)
                return new JValue((long)b);
            // Bytes 0xe0 to 0xff are negative fixints, read as sbyte, so 0xfb gives -5. This
            // matches the branch of WriteInteger for values from -32 to -1.
            if (b >= 0xe0)
                return new JValue((long)(sbyte)b);
            if (b >= 0x80 && b <= 0x8f)
                return ReadMap(input, b & 0x0f);
            if (b >= 0x90 && b <= 0x9f)
                return ReadArray(input, b & 0x0f);
            if (b >= 0xa0 && b <= 0xbf)
                return new JValue(ReadString(input, b & 0x1f));

            switch (b)
            {
                case 0xc0: return JValue.CreateNull();
                case 0xc2: return new JValue(false);
                case 0xc3: return new JValue(true);
                case 0xc4: return new JValue(ReadBytes(input, ReadBytes(input, 1)[0]));
                case 0xc5: return new JValue(ReadBytes(input, BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2))));
                case 0xc6: return new JValue(ReadBytes(input, ReadLength32(input)));
                case 0xca: return new JValue((double)BinaryPrimitives.ReadSingleBigEndian(ReadBytes(input, 4)));
                case 0xcb: return new JValue(BinaryPrimitives.ReadDoubleBigEndian(ReadBytes(input, 8)));
                case 0xcc: return new JValue((long)ReadBytes(input, 1)[0]);
                case 0xcd: return new JValue((long)BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2)));
                case 0xce: return new JValue((long)BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(input, 4)));
                case 0xcf:
                    ulong big = BinaryPrimitives.ReadUInt64BigEndian(ReadBytes(input, 8));
                    return big > long.MaxValue ? new JValue(big) : new JValue((long)big);
                case 0xd0: return new JValue((long)(sbyte)ReadBytes(input, 1)[0]);
                case 0xd1: return new JValue((long)BinaryPrimitives.ReadInt16BigEndian(ReadBytes(input, 2)));
                case 0xd2: return new JValue((long)BinaryPrimitives.ReadInt32BigEndian(ReadBytes(input, 4)));
                case 0xd3: return new JValue(BinaryPrimitives.ReadInt64BigEndian(ReadBytes(input, 8)));
                case 0xd9: return new JValue(ReadString(input, ReadBytes(input, 1)[0]));
                case 0xda: return new JValue(ReadString(input, BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2))));
                case 0xdb: return new JValue(ReadString(input, ReadLength32(input)));
                case 0xdc: return ReadArray(input, BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2)));
                case 0xdd: return ReadArray(input, ReadLength32(input));
                case 0xde: return ReadMap(input, BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2)));
                case 0xdf: return ReadMap(input, ReadLength32(input));
                default:
                    throw new NotSupportedException(string.Format("MessagePack type 0x{0:x2} is not supported.", b));
            }
        }

        private static JObject ReadMap(Stream input, int count)
        {
            var obj = new JObject();
            for (int i = 0; i < count; i++)
            {
                JToken key = Read(input);
                // A JObject needs string names, so a key that is not a string is turned into its
                // invariant text; a key of 7 becomes "7".
                string name = key.Type == JTokenType.String
                    ? (string)key
                    : ((JValue)key).ToString(CultureInfo.InvariantCulture);
                obj[name] = Read(input);
            }
            return obj;
        }

        private static JArray ReadArray(Stream input, int count)
        {
            var array = new JArray();
            for (int i = 0; i < count; i++)
                array.Add(Read(input));
            return array;
        }

        private static string ReadString(Stream input, int length)
        {
            return Utf8.GetString(ReadBytes(input, length));
        }

        private static int ReadLength32(Stream input)
        {
            uint length = BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(input, 4));
            if (length > int.MaxValue)
                throw new NotSupportedException("MessagePack item is too long.");
            return (int)length;
        }

        private static byte[] ReadBytes(Stream input, int count)
        {
            var buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = input.Read(buffer, offset, count - offset);
                if (read <= 0)
                    throw new EndOfStreamException("Unexpected end of MessagePack data.");
                offset += read;
            }
            return buffer;
        }

        // Writes a length header: the fix form (fixBase | length) when length < fixLimit, else the
        // 8-bit form (code8, if any), the 16-bit form or the 32-bit form.
        private static void WriteHeader(Stream output, int length, int fixBase, int fixLimit, byte code16, byte code32, int code8 = -1)
        {
            // A 20-byte string is under fixLimit 32, so its header is 0xa0|20 = 0xb4. A 40-byte
            // string gets 0xd9 followed by 40. Bin passes fixBase -1, so it never uses a fix form.
            // Maps and arrays pass no code8, so 16 or more entries go straight to the 16-bit form.
            if (fixBase >= 0 && length < fixLimit)
            {
                output.WriteByte((byte)(fixBase | length));
            }
            else if (code8 >= 0 && length <= byte.MaxValue)
            {
                output.WriteByte((byte)code8);
                output.WriteByte((byte)length);
            }
            else if (length <= ushort.MaxValue)
            {
                var bytes = new byte[3];
                bytes[0] = code16;
                BinaryPrimitives.WriteUInt16BigEndian(bytes.AsSpan(1), (ushort)length);
                output.Write(bytes, 0, bytes.Length);
            }
            else
            {
                var bytes = new byte[5];
                bytes[0] = code32;
                BinaryPrimitives.WriteUInt32BigEndian(bytes.AsSpan(1), (uint)length);
                output.Write(bytes, 0, bytes.Length);
            }
        }

        private static void WriteString(Stream output, string value)
        {
            byte[] data = Utf8.GetBytes(value);
            WriteHeader(output, data.Length, 0xa0, 32, 0xda, 0xdb, 0xd9);
            output.Write(data, 0, data.Length);
        }

        private static void WriteInteger(Stream output, long value)
        {
            if (value >= 0)
            {
                WriteUInt64(output, (ulong)value);
                return;
            }
            // Values from -32 to -1 fit the negative fixint, whose single byte is the value's
            // two's complement; -5 becomes 0xfb.
            if (value >= -32)
            {
                output.WriteByte((byte)(sbyte)value);
            }
            else if (value >= sbyte.MinValue)
            {
                output.WriteByte(0xd0);
                output.WriteByte((byte)(sbyte)value);
            }
            else if (value >= short.MinValue)
            {
                var bytes = new byte[3];
                bytes[0] = 0xd1;
                BinaryPrimitives.WriteInt16BigEndian(bytes.AsSpan(1), (short)value);
                output.Write(bytes, 0, bytes.Length);
            }
            else if (value >= int.MinValue)
            {
                var bytes = new byte[5];
                bytes[0] = 0xd2;
                BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(1), (int)value);
                output.Write(bytes, 0, bytes.Length);
            }
            else
            {
                var bytes = new byte[9];
                bytes[0] = 0xd3;
                BinaryPrimitives.WriteInt64BigEndian(bytes.AsSpan(1), value);
                output.Write(bytes, 0, bytes.Length);
            }
        }

        private static void WriteUInt64(Stream output, ulong value)
        {
            if (value <= 0x7f)
            {
                output.WriteByte((byte)value);
            }
            else if (value <= byte.MaxValue)
            {
                output.WriteByte(0xcc);
                output.WriteByte((byte)value);
            }
            else if (value <= ushort.MaxValue)
            {
                var bytes = new byte[3];
                bytes[0] = 0xcd;
                BinaryPrimitives.WriteUInt16BigEndian(bytes.AsSpan(1), (ushort)value);
                output.Write(bytes, 0, bytes.Length);
            }
            else if (value <= uint.MaxValue)
            {
                var bytes = new byte[5];
                bytes[0] = 0xce;
                BinaryPrimitives.WriteUInt32BigEndian(bytes.AsSpan(1), (uint)value);
                output.Write(bytes, 0, bytes.Length);
            }
            else
            {
                var bytes = new byte[9];
                bytes[0] = 0xcf;
                BinaryPrimitives.WriteUInt64BigEndian(bytes.AsSpan(1), value);
                output.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
