/*
 * A serializable amount of a single resource type, with the type stored as an int under "i" and
 * the amount under "a", both required.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(ExtendedSaveItemSerializer<GameResource>))]
public class GameResource
{
    public GameResource() { }

    public GameResource(GameResourceType type)
    {
        Id = type;
    }

    [ExtendedDataMember("i", typeof(int), DataMemberSerializationOptions.Required)]
    public GameResourceType Id { get; private set; }

    [ExtendedDataMember("a", DataMemberSerializationOptions.Required)]
    public int Amount { get; set; }
}
