// Stand-in for GameDevWare.Serialization's MsgPack (GameDevWare Json + MessagePack Serialization for
// Unity, not served by any registry): object <-> MessagePack bytes. The game names it from both
// GameDevWare.Serialization.MessagePack and GameDevWare.Serialization.MsgPack, so both hold a MsgPack.
// The value goes through the context's serializers into a Newtonsoft token tree, which MsgPackCodec
// writes as real MessagePack (and reads back).
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameDevWare.Serialization.MessagePack
{
    public static class MsgPack
    {
        public static void Serialize<T>(T objectToSerialize, Stream msgPackOutput, SerializationContext context)
        {
            if (msgPackOutput == null)
                throw new ArgumentNullException("msgPackOutput");
            context = context ?? new SerializationContext();
            using (var tokenWriter = new JTokenWriter())
            {
                new JsonNetWriter(tokenWriter, context).WriteValue(objectToSerialize, typeof(T));
                tokenWriter.Flush();
                MsgPackCodec.Write(tokenWriter.Token ?? JValue.CreateNull(), msgPackOutput);
            }
        }

        public static T Deserialize<T>(Stream msgPackInput, SerializationContext context)
        {
            if (msgPackInput == null)
                throw new ArgumentNullException("msgPackInput");
            context = context ?? new SerializationContext();
            JToken token = MsgPackCodec.Read(msgPackInput);
            using (var tokenReader = new JTokenReader(token))
            {
                var reader = new JsonNetReader(tokenReader, context);
                reader.NextToken();
                return (T)context.GetSerializerForType(typeof(T)).Deserialize(reader);
            }
        }
    }
}

namespace GameDevWare.Serialization.MsgPack
{
    public static class MsgPack
    {
        public static void Serialize<T>(T objectToSerialize, Stream msgPackOutput, SerializationContext context)
        {
            MessagePack.MsgPack.Serialize(objectToSerialize, msgPackOutput, context);
        }

        public static T Deserialize<T>(Stream msgPackInput, SerializationContext context)
        {
            return MessagePack.MsgPack.Deserialize<T>(msgPackInput, context);
        }
    }
}
