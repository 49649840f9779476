// Stand-in for GameDevWare.Serialization's DataMemberSerializationOptions (GameDevWare Json + MessagePack
// Serialization for Unity as the game uses it, not served by any registry): per-member flags read by the
// game's own ExtendedDataMember serializers.
using System;

namespace GameDevWare.Serialization
{
    [Flags]
    public enum DataMemberSerializationOptions
    {
        None = 0,
        SerializeNotEmpty = 1,
        DoNotSerialize = 2,
        EmitIfNull = 4,
        Required = 8,
        Optional = 16,
        Alias = 32
    }
}
